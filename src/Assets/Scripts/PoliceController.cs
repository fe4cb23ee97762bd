/*
 * Turns a police car's NavMeshAgent motion into one of four diagonal car objects: SW, SE, NW and
 * NE. On Start, when the travel flag in PlayerPrefs is 0, the starting car is chosen from the
 * player's location. Each frame with horizontal x velocity, the sign of the velocity's x and z
 * picks which car is shown. The other three cars are hidden.
 */
using UnityEngine;
using UnityEngine.AI;

public class PoliceController : MonoBehaviour
{
    private NavMeshAgent agent;
    public bool playerMoving;
    public GameObject SW, SE, NW, NE;
    int startPositionID;
    public Sprite[] PoliceCarSprites;
	bool smokeIt = true;
    void Awake()
    {

        agent = gameObject.GetComponent<NavMeshAgent>();

    }

    // Use this for initialization
    void Start()
    {
        // GetInt returns 0 when the key is missing, so a fresh install also takes this branch.
        if (PlayerPrefs.GetInt("travel") == 0)
        {
            startPositionID = GameManager.Instance.playerData.LocationID;
            print("Startposition id for police : " + startPositionID);
            // Location ids 0 and -1 are treated as location 2, which shows the SW car.
            if (startPositionID == 0 || startPositionID == -1)
            { startPositionID = 2; }
            PlayerStartPosition();
        }
        // PoliceCarSprites needs at least four entries, in the order SW, SE, NW, NE.
        SW.GetComponent<SpriteRenderer>().sprite = PoliceCarSprites[0];
        SE.GetComponent<SpriteRenderer>().sprite = PoliceCarSprites[1];
        NW.GetComponent<SpriteRenderer>().sprite = PoliceCarSprites[2];
        NE.GetComponent<SpriteRenderer>().sprite = PoliceCarSprites[3];

    }
    void Update()
    {
        // While velocity.x is zero the current car stays as it is; CarSprite also leaves it
        // unchanged when z is zero.
        if (agent.velocity.x != 0)
        { CarSprite(); }
    }
    void PlayerStartPosition()
    {
        // Locations 3, 5, 6 and 7 start with the NW car; every other location starts with SW.
        if ((startPositionID == 7) || (startPositionID == 5) || (startPositionID == 6) || (startPositionID == 3))
        {
            NW.SetActive(true);
        }
        else
        { SW.SetActive(true); }
    }
    void CarSprite()
    {

        if (agent.velocity.x < 0 && agent.velocity.z < 0)
        {
            	// smokeIt is cleared on the first turn and not reset here, so only the first car
            	// shown gets its second child, index 1, switched on.
            	if(smokeIt)
				{smokeIt=false;
					print ("Police turning bottomleft");
					SW.transform.GetChild(1).gameObject.SetActive(true);}
                SW.SetActive(true);
                SE.SetActive(false);
                NE.SetActive(false);
                NW.SetActive(false);
        }
        else if (agent.velocity.x > 0 && agent.velocity.z > 0)
        {
            	if(smokeIt)
				{smokeIt=false;
					print ("police topright");
					NE.transform.GetChild(1).gameObject.SetActive(true);}
                NE.SetActive(true);
                NW.SetActive(false);
                SW.SetActive(false);
                SE.SetActive(false);
        }
        else if (agent.velocity.x > 0 && agent.velocity.z < 0)
        {
            	if(smokeIt)
            	{smokeIt=false;
					print ("police turning bottomright");
					SE.transform.GetChild(1).gameObject.SetActive(true);}
                SE.SetActive(true);
                SW.SetActive(false);
                NE.SetActive(false);
                NW.SetActive(false);
        }
        else if (agent.velocity.x < 0 && agent.velocity.z > 0)
        {
            	if(smokeIt)
				{smokeIt=false;
					print ("police turning topleft");
					NW.transform.GetChild(1).gameObject.SetActive(true);}
                NW.SetActive(true);
                NE.SetActive(false);
                SW.SetActive(false);
                SE.SetActive(false);
        }
    }


}
