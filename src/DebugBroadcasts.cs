/*
 * Logs one debug line whenever a slot-game message of a given name reaches the GameObject this
 * component sits on, so the order of broadcasts can be followed in the log. Each handler is
 * private and takes no parameters, and Unity's SendMessage and BroadcastMessage still reach them
 * by name. Every line has the same arrow prefix, then the message name, then the receiving
 * GameObject, so several copies of this component can be told apart.
 */
using UnityEngine;

public class DebugBroadcasts : MonoBehaviour {

    void WinMessage()
    {
        LogUtil.D(this, "----------->> WinMessage >>> " + gameObject + " ");

    }

    void SpinMessage()
    {
        LogUtil.D(this, "----------->> SpinMessage >>> " + gameObject + " ");
    }

    void BetMessage()
    {
        LogUtil.D(this, "----------->> BetMessage >>> " + gameObject + " ");
    }

    void ShowInfoMessage()
    {
        LogUtil.D(this, "----------->> ShowInfoMessage >>> " + gameObject + " ");
    }

    void MaxBetMessage()
    {
        LogUtil.D(this, "----------->> MaxBetMessage >>> " + gameObject + " ");
    }

    void LinesMessage()
    {
        LogUtil.D(this, "----------->> LinesMessage >>> " + gameObject + " ");
    }

    void DoubleMessage()
    {
        LogUtil.D(this, "----------->> DoubleMessage >>> " + gameObject + " ");
    }

    void DoubleWinMessage()
    {
        LogUtil.D(this, "----------->> DoubleWinMessage >>> " + gameObject + " ");
    }

    void DoubleLoseMessage()
    {
        LogUtil.D(this, "----------->> DoubleLoseMessage >>> " + gameObject + " ");
    }

    void AutoplayMessage()
    {
        LogUtil.D(this, "----------->> AutoplayMessage >>> " + gameObject + " ");
    }
    
    void SpinCompleteMessage()
    {
        LogUtil.D(this, "----------->> SpinCompleteMessage >>> " + gameObject + " ");
    }
    
    void DoubleNextStepMessage()
    {
        LogUtil.D(this, "----------->> DoubleNextStepMessage >>> " + gameObject + " ");
    }

    void BonusSpinMessage()
    {
        LogUtil.D(this, "----------->> BonusSpinMessage >>> " + gameObject + " ");
    }

    void BonusMessage()
    {
        LogUtil.D(this, "----------->> BonusMessage >>> " + gameObject + " ");
    }

    void ShowWinLinesCompletedMessage()
    {
        LogUtil.D(this, "----------->> ShowWinLinesCompletedMessage >>> " + gameObject + " ");
    }

    /// <summary>
    /// SpinStartMessage is also handled by GearAnimator and GnomeAnimator, so this log line matches
    /// up with their animation changes.
    /// </summary>
    void SpinStartMessage()
    {
        LogUtil.D(this, "----------->> SpinStartMessage >>> " + gameObject + " ");
    }
}
