/*
 * Absorbs objects that enter its trigger: on the tablet version only thrown ones, otherwise thrown
 * or held ones. It sends them to one unit along negative z from the receiver, passing its expected
 * type so that the object itself decides whether it matches.
 */
using UnityEngine;

public class FontesPoluicaoReceiver : MonoBehaviour
{
    public FontesDePoluicaoTipo fonteEsperada;
    public Transform particlePosition;

    private void OnTriggerEnter(Collider collider)
    {
        FontesPoluicaoObject enteredObject = collider.GetComponent<FontesPoluicaoObject>();
        if (enteredObject != null)
            if (GameController.VersaoTablet ? enteredObject.CurrentState == FontesPoluicaoObject.State.Throwed : enteredObject.CurrentState == FontesPoluicaoObject.State.Throwed || enteredObject.CurrentState == FontesPoluicaoObject.State.Collected)
                enteredObject.Absorb(fonteEsperada, transform.position - Vector3.forward, particlePosition.position);
    }
}
