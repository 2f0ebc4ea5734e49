/*
 * Tracks one person with the Kinect sensor and exposes that body's joints to the game. Init builds
 * a JointData entry per joint, initialises the body source, cursor, clicker, pause and character
 * helpers, and records whether the sensor is usable. Each Update recomputes connection from sensor
 * availability and the block flag, and raises OnKinectChange when it changes. Each FixedUpdate
 * picks the main body, keeping the same tracking id while it stays tracked, and copies its joint
 * positions and tracking states into JointsData.
 */
using System.Collections.Generic;
using UnityEngine;
using Windows.Kinect;
using V_Lib;

#region Joint Data Class

/// <summary>
/// Per-joint record held in KinectController.JointsData. FixedUpdate refreshes position and
/// currentState from the main body on each physics step.
/// </summary>
public class JointData
{
    public Vector3 position;
    public Quaternion rotation;

    public JointData prev;
	public JointData connection;
    public TrackingState currentState;
}

#endregion

public class KinectController : LocalMonoBehaviour
{
    #region Component Properties

    BodySourceManager _bodySourceManager ;

    /// <summary>
    /// Lazy getter: the first read looks for the component and adds one to this GameObject if none
    /// is found, so reading the property can create a component. The mouse, clicker and pause
    /// getters below follow the same pattern and search children.
    /// </summary>
    public BodySourceManager BodySourceManager
    {
        get
        {
            if (_bodySourceManager == null)
            {
                _bodySourceManager = GetComponent<BodySourceManager> ();
                if (_bodySourceManager == null)
                {
                    _bodySourceManager = gameObject.AddComponent <BodySourceManager> () ;
                }
            }
            return _bodySourceManager;
        }
    }

    KinectMouse _kinectMouse ;

    public KinectMouse KinectMouse
    {
        get
        {
            if (_kinectMouse == null)
            {
                _kinectMouse = GetComponentInChildren<KinectMouse> ();
                if (_kinectMouse == null)
                {
                    _kinectMouse = gameObject.AddComponent <KinectMouse> () ;
                }
            }
            return _kinectMouse;
        }
    }

    KinectMouseClicker _kinectMouseClicker ;

    public KinectMouseClicker KinectMouseClicker
    {
        get
        {
            if (_kinectMouseClicker == null)
            {
                _kinectMouseClicker = GetComponentInChildren<KinectMouseClicker> ();
                if (_kinectMouseClicker == null)
                {
                    _kinectMouseClicker = gameObject.AddComponent <KinectMouseClicker> () ;
                }
            }
            return _kinectMouseClicker;
        }
    }

    KinectCharacter _kinectCharacter ;

    /// <summary>
    /// Unlike the other helpers, the character is searched for across the whole scene and is never
    /// created, so this can return null. Init checks for that case.
    /// </summary>
    public KinectCharacter KinectCharacter
    {
        get
        {
            if (_kinectCharacter == null)
            {
                _kinectCharacter = FindObjectOfType<KinectCharacter> () ;
            }
            return _kinectCharacter;
        }
    }

    KinectPause _kinectPause ;

    public KinectPause KinectPause
    {
        get
        {
            if (_kinectPause == null)
            {
                _kinectPause = GetComponentInChildren<KinectPause> ();
                if (_kinectPause == null)
                {
                    _kinectPause = gameObject.AddComponent <KinectPause> () ;
                }
            }
            return _kinectPause;
        }
    }

    #endregion

    #region Connection Changes
    //Delegates
    public delegate void KinectConnectionChange();
    /// <summary>
    /// Init adds an empty handler, so the direct calls in Update and BlockKinect do not meet a null
    /// delegate after Init has run.
    /// </summary>
    public KinectConnectionChange OnKinectChange;

    /// <summary>
    /// Keyed by every JointType from SpineBase to ThumbRight. It is built in Init and is null
    /// before then.
    /// </summary>
    public Dictionary<JointType, JointData> JointsData { get; private set; }

    public Body MainBody { get; private set; }

    public Body[] Data
    {
        get { return BodySourceManager.Data; }
    }

    /// <summary>
    /// True only while the sensor exists, reports IsAvailable, and KinectBlocked is false.
    /// </summary>
    public bool KinectConnected { get; private set; }

    public bool KinectBlocked { get; private set; }

    #endregion

    KinectJointFilter _filter;

    //variáveis
    ulong? _currentBodyTracked = null;

    /// <summary>
    /// InitJoints runs first so JointsData exists before FixedUpdate reads it. The pause helper is
    /// set up only in scenes that have a MiniGameController.
    /// </summary>
    public void Init()
    {
        InitJoints();

        BodySourceManager.Init();

        KinectMouse.Init();
        KinectMouseClicker.Init();

        if (MiniGameManager != null)
            KinectPause.Init();
        
        if (KinectCharacter)
            KinectCharacter.Init();

        OnKinectChange += Empty;

        KinectConnected = BodySourceManager.Sensor != null && BodySourceManager.Sensor.IsAvailable && !KinectBlocked;

        _filter = new KinectJointFilter (0.25f, 0.25f, 0.25f, 0.03f, 0.05f);
        _filter.Init(0.25f, 0.25f, 0.25f, 0.03f, 0.05f);
    }

    void Empty()
    {
        return;
    }

    void InitJoints()
    {
        JointsData = new Dictionary<JointType, JointData>();
        // Relies on JointType running contiguously from SpineBase to ThumbRight, which covers all
        // 25 joints of the Kinect v2 body.
        for (JointType joint = JointType.SpineBase; joint <= JointType.ThumbRight; joint++)
        {
            JointsData.Add(joint, new JointData());
        }
    }

    /// <summary>
    /// Raises OnKinectChange at once, but KinectConnected is only recomputed on the next Update.
    /// Handlers called here therefore see the old value, and the next Update raises the event again
    /// if the connected state changed.
    /// </summary>
    public void BlockKinect (bool block)
    {
        KinectBlocked = block;

        OnKinectChange();
    }

    /// <summary>
    /// Edge-triggered: the event fires only when the computed state differs from the stored one.
    /// For example, lifting a block while the sensor is available flips false to true and fires
    /// once.
    /// </summary>
    void Update()
    {
        if (BodySourceManager.Sensor != null)
        {
            if ((BodySourceManager.Sensor.IsAvailable && !KinectBlocked) != KinectConnected)
            {
                KinectConnected = BodySourceManager.Sensor.IsAvailable && !KinectBlocked;
                OnKinectChange();
            }
        }
    }

    void FixedUpdate()
    {
        // Cleared on every step, so a step without a tracked body leaves MainBody null and
        // GetJointPosition returns Vector3.zero.
        MainBody = null;

        if (BodySourceManager.Sensor != null && BodySourceManager.Sensor.IsAvailable)
        {
            if (Data == null || Data.Length < 1)
            {
                return;
            }

            // rastreamento de corpos
            foreach (var body in Data)
            {
                if (body == null)
                {
                    continue;
                }

                // When no body is held, the first tracked body is adopted. Once one is held, only
                // a body with that same TrackingId is taken, so a second person who comes into
                // view does not take over.
                if (body.IsTracked)
                {
                    if (_currentBodyTracked != null)
                    {
                        if (_currentBodyTracked == body.TrackingId)
                        {
                            MainBody = body;
                            break;
                        }
                    }
                    else
                    {
                        _currentBodyTracked = body.TrackingId;
                        MainBody = body;
                        break;
                    }
                }
            }
            // The held body was not found in this step, so its id is released and the next step
            // adopts the first tracked body.
            if (MainBody == null)
            {
                _currentBodyTracked = null;
                return;
            }

            // This loop is skipped by the early returns above, so JointsData keeps its last values
            // whenever no body is available.
            for (JointType joint = JointType.SpineBase; joint <= JointType.ThumbRight; joint++)
            {
                if (JointsData.ContainsKey(joint))
                {
                    JointsData[joint].position = GetJointPosition(joint);
                    JointsData[joint].currentState = MainBody.Joints[joint].TrackingState;
                }
            }
        }
    }

    /// <summary>
    /// Kinect camera-space coordinates are in metres, and the factor 10 scales them. For example, a
    /// joint at X 0.5 m becomes 5 units.
    /// </summary>
    public Vector3 GetJointPosition(JointType jointType)
    {
        if (MainBody == null)
        {
            return Vector3.zero;
        }
        CameraSpacePoint jointPosition = MainBody.Joints[jointType].Position;

        return new Vector3(jointPosition.X * 10, jointPosition.Y * 10, jointPosition.Z * 10);
    }
}
