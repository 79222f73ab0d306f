/*
 * Counts a bonus win into the info bar's Win value over animationTime seconds while Score and Coef
 * count down, so the shown multiplier shrinks as credits move across. Instances form a chain
 * through prev: each starts when its predecessor raises EndAnimation, and only the head answers
 * PlayWinAnimationMessage. Score and Coef must be set before the chain starts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnitySlot;

public class BonusWinAnimation : MonoBehaviour {
    [HideInInspector]
    public int Coef;
    [HideInInspector]
    public double Score;

    public event Action EndAnimation;
    private ulong initScore;

    private double step;

    [SerializeField]
    private BonusWinAnimation prev;
    [SerializeField]
    private float animationTime;

    private double delta;
    private float bet;

    [SerializeField]
    private string audioClipName;

    private ulong prevScore;

    private void Start() {
        if (prev != null) {
            prev.EndAnimation += PlayAnimation;
        }
    }

    private void OnDestroy() {
        EndAnimation = null;
    }
    
    public void PlayWinAnimationMessage() {
        if (prev == null) {
            // An inactive head skips its own animation but still raises EndAnimation, so the rest
            // of the chain runs.
            if (gameObject.activeSelf) {
                PlayAnimation();
            } else 
            if (EndAnimation != null) {
                EndAnimation();
            }
        }
    }

    private void PlayAnimation() {
        delta = 0;
        prevScore = CommonHelper.SlotMenuInfoBar.Win;
        step = Score / animationTime;
        initScore = (ulong) Score;
        if (Coef > 0) {
            // bet is the credit value of one Coef unit: Score 100 with Coef 10 gives bet 10, so
            // Coef later reads (int)(remaining / 10), for example 9 once 95 remains.
            bet = (float)(initScore / (ulong)Coef);
            StartCoroutine(Play());
        } else 
        if (EndAnimation != null) {
            EndAnimation();
        }
    }

    private IEnumerator Play() {
        double current = step * Time.deltaTime;
        while (current < Score) {

            delta += current;
            Score -= current;

            int coef = (int) (Score / bet);

            if (Coef != coef) {
                Coef = coef;
                if (!string.IsNullOrEmpty(audioClipName)) {
                    SoundManager.Instance.Play(audioClipName);
                }
            }

            CommonHelper.SlotMenuInfoBar.Win = prevScore + (ulong) delta;
            yield return new WaitForEndOfFrame();
            current = step * Time.deltaTime;
        }

        Coef = 0;
        // The total is assigned directly because the loop stops before adding the last partial
        // step.
        CommonHelper.SlotMenuInfoBar.Win = prevScore + initScore;
        Score = 0;
        if (EndAnimation != null) {
            EndAnimation();
        }
    }
}
