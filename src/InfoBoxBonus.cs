/*
 * Tallies bonus coefficients in two stages. Add builds the current round's total, WinApply moves
 * it into the full total, and EndCoroutine counts the full total down to zero. Each step of the
 * countdown adds Bet * Lines to the info bar's Win; for example, a total of 3 with bet 2 and 10
 * lines adds 60. postAction runs 0.7 s after the count ends.
 */
using System.Collections;
using UnityEngine;
using UnitySlot;

public class InfoBoxBonus : MonoBehaviour {
    
    private ulong winCoef;
    private ulong winCoefFull;
    [SerializeField]
    private UILabel winLabel;
    [SerializeField]
    private UILabel winFullLabel;

    public void Add(ulong coef) {
        winCoef += coef;
        winLabel.text = winCoef.ToString();
        SoundManager.Instance.Play("bonus:showcoef");
    }

    public void WinApply() {
        winCoefFull += winCoef;
        winFullLabel.text = winCoefFull.ToString();
        winCoef = 0;
        winLabel.text = winCoef.ToString();
        SoundManager.Instance.Play("bonus:showcoef");
    }

    public void ResetAll() {
        winCoefFull = 0;
        winFullLabel.text = winCoefFull.ToString();
        winCoef = 0;
        winLabel.text = winCoef.ToString();
    }

    public IEnumerator EndCoroutine(System.Action postAction) {
        // One unit per frame, so a total of 50 takes 50 frames; a zero total goes straight to the
        // wait.
        while(winCoefFull > 0) {
            yield return new WaitForEndOfFrame();
            winCoefFull--;
            winFullLabel.text = winCoefFull.ToString();
            SoundManager.Instance.Play("bonus:move");
            CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
        }
        yield return new WaitForSeconds(0.7f);
        postAction.Invoke();
    }
}
