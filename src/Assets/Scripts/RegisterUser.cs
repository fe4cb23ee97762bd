/*
 * Handles login and registration against the game server through GameManager's event manager. On
 * Start it subscribes to the login events and, if a username is saved, logs in again with it and
 * the stored access code. A successful login stores the returned access code and requests player
 * data. Once the data arrives, it requests loans, saves the username if needed and loads scn_home.
 * Handlers are removed in OnDestroy.
 */
using UnityEngine;

using UnityEngine.UI;
using SimpleJSON;

public class RegisterUser : MonoBehaviour
{

    public static RegisterUser _instance;
    public InputField field;
    public InputField oldCodeField;
    public GameObject SuccesText;
    public GameObject FailureText;
    public GameObject DoneBtn;
    public GameObject registerUserPanel, LinkDevicePanel, RegisterCodePanel, duplicatePanel;
    /// <summary>
    /// When true at data arrival, 10000 is added to the wallet once and pushed to the server.
    /// </summary>
    bool registred;
    // Use this for initialization
    void Awake()
    {
        _instance = this;
        
    }
    void Start()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        GameManager.Instance.mainEventManager.LoginOK+=OnLoginOk; 
        GameManager.Instance.mainEventManager.LoginERROR+=OnLoginError; 
        GameManager.Instance.mainEventManager.GetDataOk+=OnGetDataOk; 
        GameManager.Instance.mainEventManager.LoginExist+=OnLoginExist;
		GameManager.Instance.mainEventManager.DuplicateUser+=OnDuplicateUser;
        // A saved username skips the form and sends REGISTERED_LOGIN straight away.
        if (PlayerPrefs.HasKey("UserName"))
            OnRegisteredLoginClick(PlayerPrefs.GetString("UserName"));
    }
    void OnDestroy()
    {
        GameManager.Instance.mainEventManager.LoginOK-=OnLoginOk; 
        GameManager.Instance.mainEventManager.LoginERROR-=OnLoginError; 
        GameManager.Instance.mainEventManager.GetDataOk -= OnGetDataOk; 
        GameManager.Instance.mainEventManager.LoginExist -= OnLoginExist;
        GameManager.Instance.mainEventManager.DuplicateUser -= OnDuplicateUser;
    }
    void OnLoginError(object sender, System.EventArgs e)
    {
        var args = (JsonEventArg)e;
        Debug.Log(args.json);
    }
    public void OnBtnDoneClick()
    {   
        Debug.Log("Login...");
        // First-time login: sends the typed username. The server answers through LoginOK,
        // LoginExist or LoginERROR.
        JSONNode RegisterUser = new JSONClass();
        RegisterUser["type"] = "USERNAME_LOGIN";
		RegisterUser["username"] = field.text;
        print("message "+RegisterUser.ToString());
        GameManager.Instance.server.SendMessage(RegisterUser);   // app userlogin
    }
    public void OnRegisteredLoginClick(string userName)
    {
        Debug.Log("Login...");
        JSONNode RegisterUser = new JSONClass();
        RegisterUser["type"] = "REGISTERED_LOGIN";
        RegisterUser["username"] = userName;
        // GetString returns an empty string if no access code has been stored yet.
        RegisterUser["access_code"] = PlayerPrefs.GetString("access_code");
        print("message " + RegisterUser["type"]);
        GameManager.Instance.server.SendMessage(RegisterUser);   // app userlogin
    }
    void OnLoginOk(object sender, System.EventArgs e)
    {
        var args = (JsonEventArg)e;
        Debug.Log("on get data ok");
        // The stored code is what OnRegisteredLoginClick sends on later launches.
        PlayerPrefs.SetString("access_code", args.json["access_code"]);
        Debug.Log("Accestoken stored: " + PlayerPrefs.HasKey("access_code"));
        SuccesText.SetActive(true);
        FailureText.SetActive(false);
        // Disabling Done stops a second login request while data loads; OnLoginExist turns it back
        // on.
        DoneBtn.GetComponent<Button>().interactable=false;
        // Its reply raises GetDataOk, which continues the flow in OnGetDataOk.
        GameManager.Instance.server.GetData();

    }

    void OnGetDataOk(object sender, System.EventArgs e)
    {
        var args = (JsonEventArg)e;
        Debug.Log("on get data ok: " + args.json.ToString());
        string username = args.json["username"];
        GameManager.Instance.server.GetLoans();
        if (registred)
        {
            // The flag is cleared before the save, so the bonus is added once per flag set.
            GameManager.Instance.playerData.WalletAmount += 10000;
            registred = false;
            // we need to save the extra money now server i authorative again
            GameManager.Instance.server.SetData();
        }
        // The username is saved only the first time, so later logins keep the stored name.
        if (!PlayerPrefs.HasKey("UserName"))
        {  SetUserDataOnLocal(username);  }
		print("Calling scn_home");
		Application.LoadLevelAsync("scn_home");
		// Needs an object tagged Loader2 in the scene; its first child is shown while scn_home
		// loads.
		GameObject.FindGameObjectWithTag ("Loader2").transform.GetChild (0).gameObject.SetActive (true);
    }
    void OnLoginExist(object sender, System.EventArgs e)
    {
        FailureText.SetActive(true);
        SuccesText.SetActive(false);
        DoneBtn.GetComponent<Button>().interactable = true;
        Debug.Log("username already exists");
    }

	void OnDuplicateUser(object sender, System.EventArgs e)
    {var args = (JsonEventArg)e;
        Debug.Log("on duplicate user " + args.json.ToString());
        duplicatePanel.SetActive(true);
    }
    void SetUserDataOnLocal(string username)
    {   print("Setting user data on Local username: "+username);
        PlayerPrefs.SetString("UserName", username);
    }
    /*********************** old reg messages *****************************/

    public void OnBtnReturnPlayer()
    {   registerUserPanel.SetActive(false);
        // These handlers only switch panels: the return-player path leads to the link panel, then
        // the code entry panel.
        LinkDevicePanel.SetActive(true);
    }
    public void OnBtnLinkDevice()
    {
        registerUserPanel.SetActive(false);
        LinkDevicePanel.SetActive(false);
        RegisterCodePanel.SetActive(true);
    }
    public void LinkOldDevice()
    {
        string code = oldCodeField.text;
        Debug.Log("Old code reg...");
        JSONNode RegisterUser = new JSONClass();
        // Sends the code typed from an earlier device for the server to check.
        RegisterUser["type"] = "VALIDATE_CODE";
        RegisterUser["code"] = code;
        print("message " + RegisterUser["type"]);
        GameManager.Instance.server.SendMessage(RegisterUser);   // app userlogin
    }
    public void QuitGame()
    {
        //if in duplicate panel within tutorial that means we delete evervything and start again because we hit stop game
        PlayerPrefs.DeleteAll();      // reset all local data
        // Clearing all prefs also removes UserName and access_code, so the next Start shows the
        // login form again.
        Application.LoadLevel("scn_tutorial");  // load tutorial again
    }
}
