/*
 * Lets a trigger collider pick up a single free object tagged "GameObject" and later throw it. The
 * holdedObject reference is the only state. While it is set, every new trigger contact is ignored,
 * so ThrowObject must clear it before another object can be picked up.
 */
using UnityEngine;

public class FontesPoluicaoHand : MonoBehaviour {

    public FontesPoluicaoObject holdedObject = null;

    void OnTriggerEnter(Collider other)
    {

        if (holdedObject)
        {
            return;
        }

        if (other.CompareTag("GameObject"))
        {
            FontesPoluicaoObject touchedObject = other.GetComponent<FontesPoluicaoObject>();

            // Only objects in the Free state are collected, so a contact with an object in any
            // other state leaves the hand empty.
            if (touchedObject.CurrentState == FontesPoluicaoObject.State.Free)
            {
                holdedObject = touchedObject;
                holdedObject.Collect(transform);
            }
        }
    }

    public void ThrowObject(Vector3 direction, float velocity)
    {
        if (holdedObject == null)
        {
            return;
        }
        holdedObject.Throw(direction, velocity);
        // Clearing the reference after the throw is what lets the next OnTriggerEnter pick
        // something up again.
        holdedObject = null;
    }
}
