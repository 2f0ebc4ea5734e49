/*
 * Holds three assignable transforms and six hidden vector fields; Start and Update are empty, so
 * nothing in this class writes any of them.
 */
using UnityEngine;

public class LookAtScript : MonoBehaviour
{

    public Transform who;
    public Transform to;

    public Transform from;




    [HideInInspector]
    public Vector3 whoEulerAngles;
    [HideInInspector]
    public Vector3 whoEulerAnglesLocal;
    [HideInInspector]
    public Vector3 toEulerAngles;
    [HideInInspector]
    public Vector3 toEulerAnglesLocal;
    [HideInInspector]
    public Vector3 toInLocalWho;
    [HideInInspector]
    public Vector3 dist;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
