/*
 * Plays the shared click and hover sounds from the manager's holder when the pointer clicks or
 * enters this object; AudioEffectsController.Awake must have set AudioEffectsManager first.
 */
using UnityEngine.EventSystems;

public class ButtonsAudioEffects : LocalMonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
	public void OnPointerClick (PointerEventData eventData)
	{
		AudioEffectsManager.PlayOneShot (AudioEffectsManager.asHolder.asMouseClick);
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		AudioEffectsManager.PlayOneShot (AudioEffectsManager.asHolder.asMouseOver);
	}
}
