/*
 * Tracks the joint components of one skeleton and, each frame, measures how far the knees sit in
 * depth from the spine shoulder relative to spine length, writing a lean label to an optional
 * Text. Set must run before Unity calls Start, because Start reads five fixed joints from Joints
 * and would throw if Joints were null or lacked any of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Windows.Kinect;

public class BodyHolder : MonoBehaviour
{

    public Dictionary<JointType, LineRendererConnecter> Joints { get; private set; }

    public Transform spineShoulder;
    public Transform spineMid;
    public Transform spineBase;

    public Transform kneeRight;
    public Transform kneeLeft;

    public float spineSize;

    public float kneeRightDistance;
    public float kneeLeftDistance;
    public float kneeRightPercent;
    public float kneeLeftPercent;

    public Text txt;

    public void Set(Dictionary<JointType, LineRendererConnecter> dictionary)
    {
        Joints = new Dictionary<JointType, LineRendererConnecter>();
        // Only joint types from SpineBase through ThumbRight are copied, and joints missing from
        // the source are skipped, so Joints is a new dictionary sharing the same components.
        for (JointType jType = JointType.SpineBase; jType <= JointType.ThumbRight; jType++)
        {
            if (dictionary.ContainsKey(jType))
            {
                Joints.Add(jType, dictionary[jType]);
            }
        }
    }
    


	// Use this for initialization
	public void Start ()
    {
        spineShoulder = Joints[JointType.SpineShoulder].transform;
        spineMid = Joints[JointType.SpineMid].transform;
        spineBase = Joints[JointType.SpineBase].transform;

        kneeRight = Joints[JointType.KneeRight].transform;
        kneeLeft = Joints[JointType.KneeLeft].transform;
    }
	
	// Update is called once per frame
	public void Update () 
    {
        // Spine length is two summed segments, e.g. base to mid 0.30 plus mid to shoulder 0.25
        // gives 0.55, which is used to normalise the knee offsets.
        spineSize = Vector3.Distance(spineBase.position, spineMid.position) + Vector3.Distance(spineMid.position, spineShoulder.position);

        kneeRightDistance = spineShoulder.position.z - kneeRight.position.z;
        kneeLeftDistance = spineShoulder.position.z - kneeLeft.position.z;

        // If all three spine points coincide, spineSize is 0 and a zero depth offset gives NaN,
        // which the check below catches.
        kneeRightPercent = kneeRightDistance / spineSize;
        kneeLeftPercent = kneeLeftDistance / spineSize;

        if(txt)
        {

            if(float.IsNaN(kneeRightPercent) || float.IsNaN(kneeLeftPercent))
            {
                return;
            }

            // The knee with the larger magnitude decides, keeping its sign: right -0.10 and left
            // 0.30 gives 0.30.
            float checker = Mathf.Abs(kneeRightPercent) > Mathf.Abs(kneeLeftPercent) ? kneeRightPercent : kneeLeftPercent;

            // Values from 0 to 0.25 count as idle; e.g. 0.30 shows "Backward" and -0.10 shows the
            // forward label.
            if (checker < 0f || checker > 0.25f )
            {
                if(checker > 0)
                txt.text = "Backward";
                else
                txt.text = "Foward";
            }
            else
            {    txt.text = "Idle";
            }
            txt.text += "\nRight " + kneeRightPercent.ToString("0.00");
            txt.text += "\nLeft " + kneeLeftPercent.ToString("0.00");
        }
	}
}
