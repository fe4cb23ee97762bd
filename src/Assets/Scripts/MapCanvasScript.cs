/*
 * Runs the map screen's overlay UI: the robbery and police timers, the hot cash trigger, the
 * arrest panel and the hood lock and unlock popups. The instance stores itself in a static field
 * on Awake, so other scripts can reach it. Timers are named coroutines that tick once a second
 * while the robbing panel stays active. The unlock popup sends a shop info request and remembers
 * which location it asked for. When the GetShopInfoOk event later fires, OnGetShopInfoOk writes
 * the returned ticket and player counts into that location's pin info object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class MapCanvasScript : MonoBehaviour
{
	/// <summary>
	/// Set to the most recent instance on Awake and never cleared here.
	/// </summary>
	public static MapCanvasScript _instance;
	public GameObject policeText;
	public GameObject robbingInProgresPanel;
	public Text RobberyTimer;
	bool stopRoutines;
	public Coroutine lastRoutine = null;
    public GameObject driveHerePanel;
	public Transform target;                 
	public LineRenderer pathLine; 	
	private NavMeshPath path;
	private NavMeshPath fullPath;
	NavMeshAgent agent;
	GameObject player;
	public GameObject hotCashPrefab;
	public GameObject ArrestedPanelPrefab;
	public GameObject myCanvas;	
	Transform destination;
	public GameObject LockerPrefab;
	public GameObject UnLockerPrefab;
	/// <summary>
	/// Location id passed to the last GetShopInfo request; OnGetShopInfoOk reads it to find which
	/// pin to fill.
	/// </summary>
	int unlockedLocationId;

	public Sprite class1;
	public Sprite class2;
	public Sprite class3;
	public Sprite class4;
	public Sprite class5;


	/// <summary>
	/// Needs a scene object named Player with a NavMeshAgent; pathLine is replaced by the
	/// LineRenderer on that agent's object, whatever the Inspector set.
	/// </summary>
	void Awake()
	{	_instance = this;
		player = GameObject.Find ("Player");
		agent= player.GetComponent<NavMeshAgent> ();
		pathLine = agent.GetComponent<LineRenderer> ();
		// Unsubscribed in OnDestroy so the event manager does not call into a destroyed canvas.
		GameManager.Instance.mainEventManager.GetShopInfoOk+=OnGetShopInfoOk;
	}
    void OnDestroy()
    {  
        GameManager.Instance.mainEventManager.GetShopInfoOk -= OnGetShopInfoOk;
    }
	// Update is called once per frame
	void Update()
	{
		if (stopRoutines)
		{
			stopRoutines = false;
			print ("stop all coroutines update");
			if (lastRoutine != null) {
				StopCoroutine (lastRoutine);
			}
		}
	}
	/// <summary>
	/// Started and stopped by method name, so these strings must match the coroutine names exactly.
	/// </summary>
	public void StartRobberyCountDown()
	{StartCoroutine ("RobberyCountDown");}
	public void StopRobberyCountDown()
	{StopCoroutine ("RobberyCountDown");}

	public void StartPoliceCountDown()
	{StartCoroutine ("PoliceCountDown");}
	public void StopPoliceCountDown()
	{StopCoroutine ("PoliceCountDown");}
	/// <summary>
	/// Decrements before the first display, so it shows "9 s" first and then holds at "0 s" until
	/// the robbing panel is hidden.
	/// </summary>
	IEnumerator PoliceCountDown()
	{
		int secs=10;
		while (robbingInProgresPanel.activeSelf)
		{
			if (secs > 0)
				secs--;
			RobberyTimer.GetComponent<Text> ().text = secs+" s";
			yield return new WaitForSeconds(1);
		}
	}
	/// <summary>
	/// Counts up from the first tick, for example "0m 1s". On the tick after 59 seconds, secs
	/// reaches 60 and wraps to 0, giving "1m 0s".
	/// </summary>
	IEnumerator RobberyCountDown()
	{	int secs=0;
		int min = 0;
		while (robbingInProgresPanel.activeSelf)
		{
			secs++;
			if (secs >= 60)
			{
				secs = 0;
				min++;
			}
			RobberyTimer.GetComponent<Text> ().text = min+"m "+secs+"s";
			yield return new WaitForSeconds(1);
		}
	}	
	/// <summary>
	/// With positive HotCash, a new spawn is requested only while the manager's burnTime is above
	/// 2. With zero or negative HotCash, any existing hot cash is destroyed.
	/// </summary>
	public void InitiateHotCash()
	{	if (GameManager.Instance.playerData.HotCash > 0) 
		{	print ("public void InitiateHotCash ()  if (GameManager.Instance.playerData.HotCash > 0)+ hotcash "+GameManager.Instance.playerData.HotCash);
			if(HotCashManager._instance.burnTime>2)  // burn time > 2 because we never want to counteract the hotcashmanager algorithm 
			{	HotCashManager._instance.InstantiateHotCash ();	}
		} else 	{		
				print ("no hot cash ??");
				HotCashManager._instance.DestroyExistingHotCash ();	}
	}
	/// <summary>
	/// Hides the robbing panel, then places a new arrested panel at the canvas centre. Its OK
	/// button closes it through CloseArrestedPanel.
	/// </summary>
	public void InitiateArrestPanel()
	{
		_instance.robbingInProgresPanel.SetActive (false);
		GameObject panel = Instantiate (ArrestedPanelPrefab);  
		panel.transform.SetParent(myCanvas.transform);
		panel.transform.localScale =new Vector2(1,1);
		panel.transform.localPosition = new Vector2(0,0);
		panel.name = "ArrestedPanel";
		panel.transform.FindChild ("OK").GetComponent<Button> ().onClick.AddListener (() => {CloseArrestedPanel(panel);});
	}
	/// <summary>
	/// Besides closing the panel, removes every object tagged PoliceCar.
	/// </summary>
	public void CloseArrestedPanel(GameObject go)
	{	Destroy (go);
		GameObject[] policecars = GameObject.FindGameObjectsWithTag ("PoliceCar");
		foreach (GameObject policeCar in policecars) {Destroy (policeCar);}
	}
    public void TakeCarToPosition()
    {
        print("******* moving car ");
        _instance.driveHerePanel.SetActive(false);
    }
	/// <summary>
	/// Ids 6 to 9 look up Pin6 to Pin9. Id 10 or any other id returns the destination stored by an
	/// earlier call, which is null if there was none.
	/// </summary>
	Transform GetTargetTransform()
	{print ("inside gettarget transform  locationid: "+GameManager.Instance.playerData.LocationID);
		switch (GameManager.Instance.playerData.LocationID)
		{
		case 6: destination= GameObject.Find("Pin6").transform;return destination;
		case 7: destination= GameObject.Find("Pin7").transform;return destination;
		case 8: destination= GameObject.Find("Pin8").transform;return destination;
		case 9: destination= GameObject.Find("Pin9").transform;return destination;
		case 10: break;
		}
		return destination;
	}

	/// <summary>
	/// Both buttons only destroy the popup. The level, accuracy and class fields are filled only
	/// while the hood is locked. The class card is set only when levelOld is above 1, and it uses
	/// levelNew.
	/// </summary>
	public void InstantiateLockerPrefab(string heading,string msg,int levelNew,int levelOld)
	{print ("Instantiate Locker prefab");	
		GameObject locker = Instantiate (LockerPrefab);    // locker is a panel but locker naming is better to read
		locker.transform.SetParent(myCanvas.transform);
		locker.transform.localPosition = new Vector2(0,0);
		locker.transform.localScale = new Vector3(1,1,1);
		locker.transform.FindChild ("OkBtn").GetComponent<Button> ().onClick.AddListener (() => {OnClickOkLocker(locker);});
		locker.transform.FindChild ("CloseBtn").GetComponent<Button> ().onClick.AddListener (() => {OnClickOkLocker(locker);});
		locker.transform.FindChild("Text").GetComponent<Text>().text = heading;
		if(GameManager.Instance.hoodLocked)
		{	locker.transform.FindChild("Level").GetComponent<Text>().text = "HOOD "+levelOld.ToString()+" "+msg;
			locker.transform.FindChild("Accuracy").GetComponent<Text>().text = "NEW MAX\n ACCURACY \n"+GetMaxAccuracy(levelNew).ToString()+"%";
		if(levelOld>1){locker.transform.Find("Class").GetComponent<Image>().sprite = GetClassCardImage(levelNew);} 	// show the new card you would get if you had no lock
		}		
	}
	public void InstantiateUnLockerPrefab(string heading,string msg,int levelNew,int levelOld)
	{print ("Instantiate UnLocker prefab");	
		// Location ids are the level plus 5, so level 2 asks for location 7, and the reply fills
		// "Pin7Info".
		GameManager.Instance.server.GetShopInfo(levelNew+5);    // send the GET_SHOPINFO to get numbers
		unlockedLocationId = levelNew+5;
		GameObject locker = Instantiate (UnLockerPrefab);    // locker is a panel but locker naming is better to read
		locker.transform.SetParent(myCanvas.transform);
		locker.transform.localPosition = new Vector2(0,0);
		locker.transform.localScale = new Vector3(1,1,1);
		locker.transform.FindChild ("OkBtn").GetComponent<Button> ().onClick.AddListener (() => {OnClickOkLocker(locker);});
		locker.transform.FindChild ("CloseBtn").GetComponent<Button> ().onClick.AddListener (() => {OnClickOkLocker(locker);});
		locker.transform.FindChild("Text").GetComponent<Text>().text = heading;
		// While the hood is locked, the popup shows the old level's accuracy and card; otherwise
		// it shows the new level's.
		if(GameManager.Instance.hoodLocked)
		{	locker.transform.FindChild("Level").GetComponent<Text>().text = "HOOD "+levelOld.ToString()+" "+msg;
			locker.transform.FindChild("Accuracy").GetComponent<Text>().text = "NEW MAX\n ACCURACY \n"+GetMaxAccuracy(levelOld).ToString()+"%";
			locker.transform.Find("Class").GetComponent<Image>().sprite = GetClassCardImage(levelOld);
		}
		else
		{	locker.transform.FindChild("Level").GetComponent<Text>().text = "HOOD "+levelNew.ToString()+" "+msg;
			locker.transform.FindChild("Accuracy").GetComponent<Text>().text = "NEW MAX\n ACCURACY \n"+GetMaxAccuracy(levelNew).ToString()+"%";
			locker.transform.Find("Class").GetComponent<Image>().sprite = GetClassCardImage(levelNew);
		}
	}
	/// <summary>
	/// Returns null for any level outside 1 to 5.
	/// </summary>
	Sprite GetClassCardImage(int level)
	{switch (level)
		{
		case 1:return class1;
		case 2:return class2;
		case 3:return class3;
		case 4:return class4;
		case 5:return class5;
			}
		return null;
	}
	/// <summary>
	/// Levels 1 to 5 map to 40, 50, 60, 70 and 75 percent; any other level gives 0.
	/// </summary>
	int GetMaxAccuracy(int level)
	{switch (level)
		{
		case 1:return 40;
		case 2:return 50;
		case 3:return 60;
		case 4:return 70;
		case 5:return 75;
		}
		return 0;
	}
	void OnClickOkLocker(GameObject locker)
	{Destroy (locker);}
	
	public void OnGetShopInfoOk(object sender, System.EventArgs e)
	{var args = (JsonEventArg)e;
		// Does nothing if the pin info object for the last unlocked location is not in the scene
		// or not active.
		if(GameObject.Find("Pin"+unlockedLocationId+"Info"))
		{GameObject.Find("Pin"+unlockedLocationId+"Info").transform.Find("TicketsNumberText").GetComponent<Text>().text = args.json["playable_tickets"].ToString();
			GameObject.Find("Pin"+unlockedLocationId+"Info").transform.Find("PlayersNumberText").GetComponent<Text>().text = args.json["robbable_players"].ToString();
        }
	}

}
