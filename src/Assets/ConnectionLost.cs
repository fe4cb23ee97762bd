/*
 * Keeps reloading the tutorial scene while waiting for a login result. The object subscribes to
 * the shared login events, survives scene loads and retries on a timer. A successful login stops
 * the retries and destroys it. Once the shared try counter reaches three, it resets that counter,
 * loads the scene a final time and removes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ConnectionLost : MonoBehaviour
{
    public ConnectionLost()
    {
    }
        
    void Start()
    {
        GameManager.Instance.mainEventManager.LoginOK += OnLoginOk;
        GameManager.Instance.mainEventManager.LoginERROR += OnLoginError;
        // Keeps this object alive across the LoadScene calls below, so the coroutine and the event
        // handlers keep running.
        DontDestroyOnLoad(this.gameObject);
        StartCoroutine(TryToConnect());

    }

    void OnDestroy()
    {
        GameManager.Instance.mainEventManager.LoginOK -= OnLoginOk;
        GameManager.Instance.mainEventManager.LoginERROR -= OnLoginError;
    }

    void OnLoginOk(object sender, EventArgs e)
    {
        StopAllCoroutines();
        Destroy(gameObject);

    }

    void OnLoginError(object sender, EventArgs e)
    {
        Debug.Log("LOGIN ERROR");
        // Expects the error event's args to be a JsonEventArg.
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json);
    }

    IEnumerator TryToConnect()
    {
        

        Debug.Log("--unity #******# TryToConnect");
        while (GameManager.Instance.connectionTryCount<3)
        {
            yield return new WaitForSeconds(0.5f);
            SceneManager.LoadScene("scn_tutorial");
            yield return new WaitForSeconds(3f);
            // The counter lives on GameManager. Starting from zero, the loop loads the scene three
            // times, 3.5 seconds apart.
            GameManager.Instance.connectionTryCount++;

        }

        GameManager.Instance.connectionTryCount = 0;
        SceneManager.LoadScene("scn_tutorial");
        Destroy(this.gameObject);
        yield return null;
    }
}
