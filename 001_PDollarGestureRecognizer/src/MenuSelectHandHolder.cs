/*
 * Holds the two images for one hand option and starts them white with an empty bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSelectHandHolder : MonoBehaviour 
{
	public Image imgSelection;
	public Image imgBarToFill;

	private void Start()
	{
		this.imgBarToFill.fillAmount = 0;
		this.imgSelection.color = Color.white;
	}
}
