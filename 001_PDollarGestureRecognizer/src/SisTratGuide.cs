/*
 * Empty GuideController subclass, so all of its behaviour comes from the base.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SisTratGuide : GuideController
{

}
