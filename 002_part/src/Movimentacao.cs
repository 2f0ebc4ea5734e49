/*
 * Moves the object each frame in its local X/Y plane while W, A, S or D is held, at velocidade
 * units per second.
 */
using System;
using UnityEngine;

[Serializable]
public class Movimentacao : MonoBehaviour
{
    public float velocidade;

    /// <summary>
    /// Default speed of 5, which a serialized Inspector value can replace.
    /// </summary>
    public Movimentacao()
        => velocidade = 5;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // Scaling by deltaTime keeps speed frame-rate independent. Holding opposite keys such as W
        // and S cancels out.
        if (Input.GetKey(KeyCode.W)) gameObject.transform.Translate(Vector3.up * Time.deltaTime * velocidade);

        if (Input.GetKey(KeyCode.S)) gameObject.transform.Translate(Vector3.down * Time.deltaTime * velocidade);

        if (Input.GetKey(KeyCode.A)) gameObject.transform.Translate(Vector3.left * Time.deltaTime * velocidade);

        if (Input.GetKey(KeyCode.D)) gameObject.transform.Translate(Vector3.right * Time.deltaTime * velocidade);
    }

    public virtual void Main()
    {
    }
}
