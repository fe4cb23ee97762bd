/*
 * Runs the start screen's sign-in: buttons send LOGIN or FACEBOOK_LOGIN JSON messages through the
 * game manager's server, and the handlers subscribed in Start continue from the replies. A
 * successful login requests player data. When the data arrives, the component requests loans,
 * grants a 10000 wallet bonus and saves if registred is set, then loads scn_home asynchronously. A
 * login error logs the reply, clears rememberMe and reloads START_SCENE.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using SimpleJSON;

public class Login : MonoBehaviour {

	public FadeOut fadeControl;

	public GameObject loginPanel;
	public GameObject loginGameCenterPanel;
	public GameObject registerPanel;

	public InputField username;
	public InputField password;

	public InputField registerUsername;
	public InputField registerPassword;
	public InputField registerEmail;

	bool registred;
	string regUser;
	string regPass;

	public static Login _instance;

    public InputField fbUserName;
    string fbUserId;

	void Awake()
	{
		// Static handle to the most recently awakened instance.
		_instance = this;
	}

	void Start () 
	{
		Screen.orientation = ScreenOrientation.Portrait;

		// Subscribed in Start and removed in OnDestroy, so the event manager stops calling into
		// this component once it is destroyed.
		GameManager.Instance.mainEventManager.LoginOK +=OnLoginOk;
		GameManager.Instance.mainEventManager.LoginERROR +=OnLoginError;
		GameManager.Instance.mainEventManager.RegisterOK +=OnRegisterOk;
		GameManager.Instance.mainEventManager.GetDataOk +=OnGetDataOk;

	}
	
	void OnDestroy()
	{
		GameManager.Instance.mainEventManager.LoginOK -=OnLoginOk;
		GameManager.Instance.mainEventManager.LoginERROR -=OnLoginError;
		GameManager.Instance.mainEventManager.RegisterOK -=OnRegisterOk;
		GameManager.Instance.mainEventManager.GetDataOk -=OnGetDataOk;
	}


	void OnLoginOk(object sender, System.EventArgs e)
	{
		GameManager.Instance.server.GetData();


	}

	void OnGetDataOk(object sender, System.EventArgs e)
	{
		GameManager.Instance.server.GetLoans();
		if (registred)
		{
			// The bonus is applied once: the flag is cleared before SetData saves the new amount.
			GameManager.Instance.playerData.WalletAmount = GameManager.Instance.playerData.WalletAmount + 10000;
			registred = false;
			GameManager.Instance.server.SetData();
		}
		
		print("Calling scn_home");
		
		Application.LoadLevelAsync("scn_home");
		
	}

	void OnLoginError(object sender, System.EventArgs e)
	{
		JsonEventArg args = (JsonEventArg)e;
		Debug.Log (args.json);
		
		// Clearing rememberMe before reloading START_SCENE means the failed credentials are not
		// reused on the next start.
		PlayerPrefs.SetInt("rememberMe", 0);
		
		Application.LoadLevel("START_SCENE");

	}

	void OnRegisterOk(object sender, System.EventArgs e)
	{


	}

	public void OnFbLogin(string userName, string userId)
	{
		// Shows the first child of the object tagged Loader as a busy indicator before the request
		// is sent; the other login buttons do the same.
		GameObject.FindGameObjectWithTag("Loader").transform.GetChild(0).gameObject.SetActive(true);
		Debug.Log ("OnFbLogin...");
		JSONNode message = new JSONClass();
		message["type"] = "FACEBOOK_LOGIN";
		message["fb_Id"] = userId;
		// Kept so that OnBtnEnterUsername can send the same Facebook id together with the name
		// typed into fbUserName.
		fbUserId = userId;
		
		GameManager.Instance.server.SendMessage(message);
	}

	public void OnBtnLoginClick()
	{
		GameObject.FindGameObjectWithTag("Loader").transform.GetChild(0).gameObject.SetActive(true);
		Debug.Log ("Login...");
		
		JSONNode message = new JSONClass();
		message["type"] = "LOGIN";
		// Credentials are trimmed of surrounding whitespace before they are sent.
		message["username"] = username.text.Trim();
		message["password"] = password.text.Trim();

		print ("message type " + message["type"]);


		GameManager.Instance.server.SendMessage(message);

	}

    public void OnBtnEnterUsername()
    {
        GameObject.FindGameObjectWithTag("Loader").transform.GetChild(0).gameObject.SetActive(true);
        
        
        Debug.Log("Login...");

        JSONNode message = new JSONClass();
        message["type"] = "FACEBOOK_LOGIN";
        message["username"] = fbUserName.text.Trim();
        message["fb_Id"] = fbUserId;


        GameManager.Instance.server.SendMessage(message);

    }
}
