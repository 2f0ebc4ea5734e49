/*
 * Shows a modal popup with a title, a message and either Yes/No or OK buttons, and records the
 * reply. Init must run first: it finds the holder if none is assigned, subscribes PopUpResult and
 * wires the buttons to raise OnQuestionAnswered. ShowWarning and ShowQuestion go through
 * ShowPopUp, which clears Answered and shows the panel; a click then sets Answered, plays a
 * confirm or back sound and hides the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Responsável por controlar PopUps
/// </summary>
public class PopUpController : LocalMonoBehaviour
{
    public delegate void QuestionAnsweredDelegate(bool answer);

    public PopUpHolder holder;
    public QuestionAnsweredDelegate OnQuestionAnswered;

    /// <summary>
    /// Null while a popup is shown and unanswered, so callers can poll it for the reply.
    /// </summary>
    public bool? Answered { get; private set; }

    public void Init()
    {
        // Each Init call adds this subscription and the button listeners again.
        OnQuestionAnswered += PopUpResult;

        if (holder == null)
        {
            holder = CanvasManager.PopUpCanvas.GetComponentInChildren<PopUpHolder>();
        }

        if (holder)
        {
            holder.goHolder.SetActive(true);
            {
                if (holder.btYes)
                {
                    if (holder.btYes.onClick == null)
                    {
                        holder.btYes.onClick = new Button.ButtonClickedEvent();
                    }
                    // The lambda reads OnQuestionAnswered at click time, so handlers added to it
                    // later also run.
                    holder.btYes.onClick.AddListener(() => { OnQuestionAnswered(true); });
                }

                if (holder.btNo)
                {
                    if (holder.btNo.onClick == null)
                    {
                        holder.btNo.onClick = new Button.ButtonClickedEvent();
                    }
                    holder.btNo.onClick.AddListener(() => { OnQuestionAnswered(false); });
                }

                if (holder.btOk)
                {
                    if (holder.btOk.onClick == null)
                    {
                        holder.btOk.onClick = new Button.ButtonClickedEvent();
                    }
                    // OK reports true, the same as Yes.
                    holder.btOk.onClick.AddListener(() => { OnQuestionAnswered(true); });
                }
            }
            holder.goHolder.SetActive(false);
        }
    }

    public void ShowWarning(string msg, string ok = "OK") { ShowPopUp("Aviso!", msg, string.Empty, string.Empty, ok); }
    public void ShowWarning(string title, string msg, string ok = "OK") { ShowPopUp(title, msg, string.Empty, string.Empty, ok); }
    public void ShowQuestion(string msg, string yes = "Sim", string no = "Não") { ShowPopUp("Atenção!", msg, yes, no, string.Empty); }
    public void ShowQuestion(string title, string msg, string yes = "Sim", string no = "Não") { ShowPopUp(title, msg, yes, no, string.Empty); }

    private void ShowPopUp(string title, string msg, string yes, string no, string ok)
    {
        Answered = null;
        holder.goHolder.SetActive(true);
        // A button shows only if its label is non-empty: warnings pass empty Yes and No labels,
        // and questions pass an empty OK label.
        holder.btNo.gameObject.SetActive(!string.IsNullOrEmpty(no));
        holder.btYes.gameObject.SetActive(!string.IsNullOrEmpty(yes));
        holder.btOk.gameObject.SetActive(!string.IsNullOrEmpty(ok));
        holder.txtTitle.text = title;
        holder.txtMsg.text = msg;
        holder.txtYes.text = yes;
        holder.txtNo.text = no;
        // The OK label is found among the button's children, inactive ones included.
        holder.btOk.GetComponentInChildren<Text>(true).text = ok;
    }

    public void PopUpResult(bool answer)
    {
        Answered = answer;
        if (answer) AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
        else AudioManager.PlayOneShot(AudioEvent.Menu_Back);
        holder.goHolder.SetActive(false);
    }

}
