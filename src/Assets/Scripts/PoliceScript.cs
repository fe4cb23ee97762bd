/*
 * Sends this object's NavMeshAgent to destinationPoint on Start and stops it once within 3 units.
 */
using UnityEngine;
using UnityEngine.AI;

public class PoliceScript : MonoBehaviour
{
    public Transform destinationPoint;
    /// <summary>
    /// Makes sure Stop is called only once, not every frame after arrival.
    /// </summary>
    private bool move = true;
	// Use this for initialization
	void Start ()
    {
        transform.GetComponent<NavMeshAgent>().destination = destinationPoint.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (move == true && transform.GetComponent<NavMeshAgent>().remainingDistance <= 3)
        {
            move = false;
            transform.GetComponent<NavMeshAgent>().Stop();
        }
	}
}
