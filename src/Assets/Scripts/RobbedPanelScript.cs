using UnityEngine;
using UnityEngine.UI;

public class RobbedPanelScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Runs whenever the panel is hidden. It enables both buttons again and hides the police text,
    /// so the panel opens fresh next time.
    /// </summary>
    void OnDisable()
    {
        gameObject.transform.Find("FightButton").GetComponent<Button>().interactable = true;
        gameObject.transform.Find("PoliceButton").GetComponent<Button>().interactable = true;
        gameObject.transform.Find("PoliceText").gameObject.SetActive(false);
    }
}
