/*
 * Holds inspector references to the scene's holder object and its key transforms.
 */
using UnityEngine;

public class FontesPoluicaoSceneHolder : MonoBehaviour
{
    public GameObject holder;
    public Transform trnSpawn;
    public Transform trnPlayerLimit;
    public Transform trnDestroy;
    public Transform trnObjectsParent;
}
