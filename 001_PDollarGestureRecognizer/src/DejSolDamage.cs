/*
 * When a collider carrying DejSolObjHolder enters this trigger, the object is removed through the
 * controller with the destroyed flag false, and then the controller's TakeDamage is called.
 */
using UnityEngine;

public class DejSolDamage : LocalMonoBehaviour 
{
    #region Local Referencies
    G3DejetosSolidosController _controller;
    #endregion
    #region Unity Methods
    void Awake()
    {
        _controller = (G3DejetosSolidosController)MiniGameManager;
    }

    void OnTriggerEnter(Collider collider)
    {
        DejSolObjHolder hit = collider.GetComponent<DejSolObjHolder>();
        if (hit)
        {
            _controller.RemoveObjectInstance(hit.gameObject, false);
            _controller.TakeDamage();
        }
    }
    #endregion
}
