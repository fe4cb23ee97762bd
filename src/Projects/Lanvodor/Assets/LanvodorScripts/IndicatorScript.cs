using UnityEngine;

/// <summary>
/// Moves this pointer after the target in viewport space. Off screen, it pins the pointer to an
/// inset border and pulls the player indicator in.
/// </summary>
public class IndicatorScript : MonoBehaviour
{
	// Target to follow.
	public GameObject target;
	
	//Player indicator object
	private GameObject playerIndicator;

	void Start ()
	{
		// Gets the viewport position of target. (0,0) is bottom left, and (1,1) is top right.
		Vector3 targetScreenPos = Camera.main.WorldToViewportPoint(target.transform.position);
		
		// Limit the screen position of the pointer to the dimensions of the screen.
		targetScreenPos.x = Mathf.Clamp(targetScreenPos.x, 0.0f, 1.0f);
		targetScreenPos.y = Mathf.Clamp(targetScreenPos.y, 0.0f, 1.0f);
		
		// Sets the position of the pointer.
		transform.position = Camera.main.ViewportToWorldPoint(targetScreenPos);

		//cache player indicator object
		playerIndicator = GameObject.FindGameObjectWithTag("PlayerIndicator");

		//pop player indicator
		playerIndicator.transform.localPosition = new Vector3( 0, 11, 0 );
	}
	
	//update
	void Update()
	{	// Gets the viewport position of target. (0,0) is bottom left, and (1,1) is top right.
		Vector3 targetScreenPos = Camera.main.WorldToViewportPoint(target.transform.position);
		
		// Then checks if the pointer is visible.
		if(targetScreenPos.x > -0.01f && targetScreenPos.x < 1.01f && targetScreenPos.y > -0.01f && targetScreenPos.y < 1.01f) 
		{	// Limits the screen position of the indicator pointer to the dimensions of the screen.
			targetScreenPos.x = Mathf.Clamp(targetScreenPos.x, 0.0f, 1.0f);
			targetScreenPos.y = Mathf.Clamp(targetScreenPos.y, 0.0f, 1.0f);

			//move in the indicator
			transform.position = Vector3.Lerp(transform.position, Camera.main.ViewportToWorldPoint(targetScreenPos), .3F);

			//move out the player indicator
			playerIndicator.transform.localPosition = Vector3.Lerp( playerIndicator.transform.localPosition, 
			                                                       new Vector3( 0, Camera.main.orthographicSize, 0 ), .3F );
		}
		else
		{
			// Limits the screen position of the indicator pointer to the dimensions of the screen with a small margin.
			targetScreenPos.x = Mathf.Clamp(targetScreenPos.x, 0.03f, 0.97f);
			targetScreenPos.y = Mathf.Clamp(targetScreenPos.y, 0.05f, 0.95f);
			
			// Sets the position of the indicator pointer.
			transform.position = Vector3.Lerp(transform.position, Camera.main.ViewportToWorldPoint(targetScreenPos), .3F);

			//move in the player indicator
			playerIndicator.transform.localPosition = Vector3.Lerp( playerIndicator.transform.localPosition, 
			                                                       new Vector3( 0, 0, 0 ), .3F );
		}

		//set player indicator scale
		playerIndicator.transform.localScale = new Vector3( .1F * Camera.main.orthographicSize / 8, 
		                                                   .1F * Camera.main.orthographicSize / 8, .1F );
	}//update
}
