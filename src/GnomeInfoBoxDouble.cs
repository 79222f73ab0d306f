/*
 * Shows one of four info panels for the double-up game, switching in response to that game's
 * broadcast messages. ResetState hides all four before any is shown, so at most one is visible at
 * a time. A next step shows the bet panel with twice TotalWinScore, and a win shows either the
 * forward panel or the win panel, depending on IsDoubleForward.
 */
using System.Collections;
using UnityEngine;

public class GnomeInfoBoxDouble : MonoBehaviour
{
    public GameObject infoWin;
    public GameObject infoLose;
    public GameObject infoBet;
    public GameObject infoForward;

    public UILabel labelValue;
    public UITable winLineTable;

    // Use this for initialization
    void Start()
    {
        ResetState();
    }

    public void DoubleNextStepMessage()
    {
        ShowDouble();
    }

    public void DoubleMessage()
    {
        ResetState();
    }

    public void DoubleWinMessage()
    {
        ResetState();
        StopAllCoroutines();
        if (UnitySlot.GameState.CurrentGame.IsDoubleForward)
            StartCoroutine(ShowWinOrLose(infoForward));
        else
            StartCoroutine(ShowWinOrLose(infoWin));
    }

    public void DoubleLoseMessage()
    {
        ResetState();
        StopAllCoroutines();
        StartCoroutine(ShowWinOrLose(infoLose));
    }

    void ShowDouble()
    {
        ResetState();
        infoBet.SetActive(true);

        // Example: a total win of 150 is shown as 300 in money format.
        labelValue.text = StringUtil.FormatMoney((ulong)UnitySlot.GameState.CurrentGame.TotalWinScore*2);
        winLineTable.Reposition();
    }
    IEnumerator ShowWinOrLose(GameObject showTarget)
    {
        showTarget.SetActive(true);
                yield return new WaitForSeconds(0f);
    }

    void ResetState()
    {
        
        infoLose.SetActive(false);
        infoWin.SetActive(false);
        infoBet.SetActive(false);
        infoForward.SetActive(false);
    }
}
