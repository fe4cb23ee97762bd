using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Points at the pin of the map's current target and shows that shop's picture. It stays inside a
/// band of the screen when the pin is out of view.
/// </summary>
public class IndicatorTravel : MonoBehaviour
{
	// Target to follow.
	public Transform target;
	
	public Map mapScript;

	//enable video ad panel
	public GameObject videoAdPanel;
	//travel images
	public Sprite[] shopSprites;
	public Image travelToImage;

	//y limit parameters
	public float num1y = .65f;
	public float num2y = -.05f;
	
	//limit clamp for y
	public float clamp1y = .1f;
	public float clamp2y = .54f;
	
	//push up for person icon
	public float clamp3y = .25f;

	void OnEnable()
	{
		//get scene manager
		mapScript = GameObject.Find( "SceneManager" ).GetComponent<Map>();
		
		//find pin with target name passed through
		target = GameObject.Find( "Pin" + mapScript.target.name ).transform;

		// Gets the viewport position of target. (0,0) is bottom left, and (1,1) is top right.
		Vector3 targetScreenPos = Camera.main.WorldToViewportPoint(target.position);
		
		// Limit the screen position of the pointer to the dimensions of the screen.
		targetScreenPos.x = Mathf.Clamp(targetScreenPos.x, 0.0f, 1.0f);
		targetScreenPos.y = Mathf.Clamp(targetScreenPos.y, 0.0f, 1.0f);
		
		// Sets the position of the pointer.
		transform.position = Camera.main.ViewportToWorldPoint(targetScreenPos);

		//set travel image
		travelToImage.sprite = shopSprites[int.Parse(mapScript.target.name) - 1];

		//enable the video ad stuff
		videoAdPanel.SetActive( true );
	}

	//update
	void Update()
	{	// Gets the viewport position of target. (0,0) is bottom left, and (1,1) is top right.
		Vector3 targetScreenPos = Camera.main.WorldToViewportPoint(target.position);
		
		// Then checks if the pointer is visible.
		if(targetScreenPos.x > -0.01f && targetScreenPos.x < 1.01f && targetScreenPos.y > num2y && targetScreenPos.y < num1y) 
		{	// Limits the screen position of the indicator pointer to the dimensions of the screen.
			targetScreenPos.x = Mathf.Clamp(targetScreenPos.x, 0.0f, 1.0f);
			// Lifts the pointer a quarter of the viewport above the target. The off-screen branch
			// uses clamp3y instead, which defaults to the same 0.25.
			targetScreenPos.y = Mathf.Clamp(targetScreenPos.y, 0.0f, 1.0f) + .25F;
			
			// Sets the position of the pointer.
			transform.position = Vector3.Lerp(transform.position, Camera.main.ViewportToWorldPoint(targetScreenPos), .3F);
		}
		else
		{//target position
			// Limits the screen position of the indicator pointer to the dimensions of the screen with a margin.
			targetScreenPos.x = Mathf.Clamp(targetScreenPos.x, 0.09f, 0.91f);
			// With the defaults, y ends up between 0.35 and 0.79 of the viewport.
			targetScreenPos.y = Mathf.Clamp(targetScreenPos.y, clamp1y, clamp2y) + clamp3y;
			
			// Sets the position of the pointer.
			transform.position = Vector3.Lerp(transform.position, Camera.main.ViewportToWorldPoint(targetScreenPos), .3F);
		}//target position
		
		//scale the panel with the camera zoom
		gameObject.transform.Find( "Panel" ).transform.localScale = new Vector3( .5F * Camera.main.orthographicSize / 8, 
		                                                   .5F * Camera.main.orthographicSize / 8, 1F );
	}//update
}
