/*
 * Shows a countdown of 3, 2, 1 and then "VAI!", one second each, then fires OnFinished and hides
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StartGameCounterController : LocalMonoBehaviour
{

    [Header("References")]
    public GameObject parent;
    public Text text;

    public delegate void OnCountFinished();
    public OnCountFinished OnFinished;

    public void Init() => StartCoroutine(StartCount());

    IEnumerator StartCount()
    {
        yield return new WaitForEndOfFrame();
        AudioManager.PlayOneShot(AudioEvent.All_StartCount);
        parent.SetActive(true);
        // Starting at 4 and decrementing before display yields three numbers and then the final
        // word, four seconds in all.
        int index = 4;

        while (index > 0)
        {
            index--;

            if (index > 0)
                text.text = index.ToString();
            else
                text.text = "VAI!";

            yield return new WaitForSeconds(1);
        }
        
        if(OnFinished != null)
            OnFinished();

        parent.SetActive(false);
    }

}
