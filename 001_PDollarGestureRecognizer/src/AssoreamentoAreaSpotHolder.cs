/*
 * Holds one spot's trash, its optional nature object and its gesture sequence. Init hides the
 * trash, Set toggles trash against nature, and NextGesture clears the spot once its sequence ends.
 * Spots without nature also play a removal animation.
 */
using System.Collections;
using UnityEngine;

public class AssoreamentoAreaSpotHolder : LocalMonoBehaviour
{
    public int ID;
    public bool shouldActivateNatureObj;
    private Animator[] _animators;

    public bool haveTrash { get; private set; }
    public GameObject goTrash { get; private set; }
    public GameObject goNature { get; private set; }

    public AssoreamentoSceneGesturesHolder sceneGesture { get; set; }

    public void Init(GameObject trash, GameObject nature = null)
    {
        goTrash = trash;
        goNature = nature;

        // Enabled animators run unculled for 3 seconds so they settle into state 0, and then
        // DeactivateAnimDelay culls them completely.
        _animators = GetComponentsInChildren<Animator>(true);
        foreach (var item in _animators)
        {
            if (item.enabled)
            {
                item.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                item.Play(0);
            }
        }
        StartCoroutine(DeactivateAnimDelay());

        Set(false, false);
    }

    IEnumerator DeactivateAnimDelay()
    {
        yield return TimeController.WaitForSeconds(3);
        foreach (var item in _animators)
        {
            if (item.enabled)
                item.cullingMode = AnimatorCullingMode.CullCompletely;
        }
    }

    public void Set(bool activateTrash, bool playAudio = true)
    {
        haveTrash = activateTrash;
        goTrash.SetActive(activateTrash);
        // Nature is shown exactly when trash is hidden. The fauna sound plays only when trash is
        // cleared with playAudio set.
        if (goNature)
        {
            goNature.SetActive(!activateTrash);
            if(playAudio && !activateTrash)
                AudioManager.PlayOneShot(AudioEvent.G1_GrowUpFauna);
        }
    }

    public void Deactivate()
    {
        // Shows again the trash that Set just hid and enables every animator, including disabled
        // ones, so the removal animation can play before the trash is hidden again after 3
        // seconds.
        goTrash.SetActive(true);
        for (int i = 0; i < _animators.Length; i++)
        {
            _animators[i].enabled = true;

        }
        AudioManager.PlayOneShot(AudioEvent.G1_RemoveTrashOfWater);
        StartCoroutine(DeactivateDelay());
    }
    IEnumerator DeactivateDelay()
    {
        yield return TimeController.WaitForSeconds(3);
        goTrash.SetActive(false);
    }

    public bool NextGesture()
    {
        haveTrash = sceneGesture.NextGesture();
        if (!haveTrash)
        {
            sceneGesture.gameObject.SetActive(false);
            Set(false);
            if (!shouldActivateNatureObj)
            {
                Deactivate();
            }
        }
        return haveTrash;
    }

    internal void Activate(Vector3 position)
    {
        sceneGesture.Activate(position);
    }
}
