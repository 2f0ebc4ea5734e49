/*
 * Each frame writes this transform's local position, to three decimals, into txtHelper.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowLocalPosition : MonoBehaviour
{
    public Text txtHelper;

    void Start()
    {

    }

    void Update()
    {
        txtHelper.text = transform.localPosition.ToString("F3");
    }
}
