/*
 * Drives the loading screen. Tips are read once from an XML resource in Awake. Each time the
 * object is enabled, it picks a random background colour from colors and a random tip. It then
 * cycles the loading label through three dot counts every half second while the component is
 * enabled. Show and Hide toggle the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using V_Lib;

public class LoadingController : LocalMonoBehaviour {
    public Text tip;
    public Text loading;
    public Image background;

    public List<Color> colors;

    TipsData tips;
    private string[] loadingText = new string[3]{
        "Carregando.",
        "Carregando..",
        "Carregando..." 
    };
    private string TipFile = string.Empty;

    void Awake()
    {
        LoadTips();
    }

    void OnEnable()
	{
		if (enabled)
		{
            Load();
            return;
		}
		StopCoroutine (Loading());
	}

    void LoadTips()
    {
        tips = new TipsData();

        // If the resource text is empty or deserialises to null, tips keeps the fresh TipsData
        // created above.
        TextAsset file = Resources.Load("Data/GameLoadingTips", typeof(TextAsset)) as TextAsset;

        if (!string.IsNullOrEmpty(file.text))
        {
            TipsData configTips = file.text.XmlDeserialize<TipsData>();
            if (configTips != null)
            {
                tips = configTips;
            }
        }
    }

    void Load()
    {
        SetBackgroundColor();
        SetTipMessage();

        StartCoroutine(Loading());
    }

    void SetBackgroundColor()
    {
        // Random.Range with int arguments excludes the maximum, so index runs from 0 to Count-1,
        // and colors must not be empty.
        int index = Random.Range(0, colors.Count);

        background.color = colors[index];
    }

    void SetTipMessage()
    {
        int index = Random.Range(0, tips.Messages.Length);

        tip.text = tips.Messages[index];
    }

	IEnumerator Loading()
	{
        int index = 0;

        while (enabled)
        {
            loading.text = loadingText[index];

            // Wraps after 2, cycling 0, 1, 2, 0 to match the three strings in loadingText.
            index++;
            if (index > 2)
            {
                index = 0;
            }

			yield return new WaitForSeconds (0.5f);
		}
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

#region TipStrings Class

[System.Serializable]
public class TipsData
{
    public string[] Messages { get; set; }
}
#endregion
