/*
 * Runs one round of a double-or-nothing risk game on top of a slot machine. A subclass starts a
 * server request through SendRequest, and the answer is moved to the main thread, broadcast as a
 * win or loss, and played out by the AnimationSeries coroutine. On a win the step counter on the
 * shared SlotController grows. On a loss or error the game state is cleared and control goes back
 * to the slot through RiskGameEnded.
 */
using System;
using UnitySlot;
using UnityEngine;
using Frankfort.Threading;

public abstract class RiskController : MonoBehaviour
{
    protected abstract float ShowStepResult();

    protected abstract void ResetState();

    private SlotController _sc;

    /// <summary>
    /// Found by tag on first use and cached; while no tagged object exists it stays null and the
    /// search repeats on every access.
    /// </summary>
    protected SlotController slotController
    {
        get
        {
            if(_sc == null)
            {
                var game = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");

                if(game != null)
                    _sc = game.GetComponent<SlotController>();
            }

            return _sc;
        }
    }

    public RiskStepController stepController;

    public GameObject mainGameContainer;
    public GameObject doubleGameContainer;

    protected virtual void PrepareNextStep() { }
    
    double lastScore;

    public virtual void InitScene()
    {
        ResetState();
        lastScore = GameState.CurrentGame.TotalWinScore;
    }

    private void OnEnable()
    {
        // Each activation restarts the counter at step 1 and tells every listener under the slot
        // object.
        if (slotController != null) 
        {
            slotController.RiskStep = 1;
            if (stepController != null)
            {
                stepController.step = slotController.RiskStep;
            }
            
            slotController.gameObject.BroadcastMessage("DoubleNextStepMessage", SendMessageOptions.DontRequireReceiver);
        } 
    }

    /// <summary>
    /// The error path and the loss path end the same way. On a win the step advances only after a
    /// 0.15 s pause, and RiskWait(false) comes a further 0.5 s later.
    /// </summary>
    private System.Collections.IEnumerator AnimationSeries()
    {
        if (GameState.CurrentGame.IsError)
        {
            slotController.SetUserExperienceAndStatus(false);
            GameState.CurrentGame.Clear();
            ReturnToMainGame();
            yield break;
        }
        // ShowStepResult starts the subclass's result display and returns how long it lasts, in
        // seconds.
        yield return new WaitForSeconds(ShowStepResult());
        if (!GameState.CurrentGame.IsDoubleWin)
        {
            slotController.SetUserExperienceAndStatus(false);
            GameState.CurrentGame.Clear();
            ReturnToMainGame();
        }
        else
        {
            yield return new WaitForSeconds(0.15f);
            ResetState();
            
            PrepareNextStep();
            slotController.RiskStep++;
            if (stepController != null) 
            {
                stepController.step = slotController.RiskStep;
            }
            
            slotController.gameObject.BroadcastMessage("DoubleNextStepMessage", SendMessageOptions.DontRequireReceiver);
            
            yield return new WaitForSeconds(0.5f);
            slotController.RiskWait(false);
        }
    }

    private void UpdateInfoBar()
    {
        var infoBar = GameObject.FindGameObjectWithTag("InfoBarSlotMenu");
        // TotalWinScore is cast to ulong, so any fractional part is dropped.
        infoBar.GetComponent<SlotMenuInfoBar>().Win = (ulong)GameState.CurrentGame.TotalWinScore;
    }

    protected delegate void RequestDelegate(Action responseHandler);

    /// <summary>
    /// The request receives a callback it must call when the server answers; the callback is
    /// dispatched to the main thread before any Unity object is touched.
    /// </summary>
    protected void SendRequest(RequestDelegate request)
    {
        request(() => Loom.DispatchToMainThread(() =>
                                                    {
                                                        // Coroutines cannot start on an inactive object, so
                                                        // an answer that arrives after the panel closed is
                                                        // only logged.
                                                        if (!gameObject.activeSelf)
                                                        {
                                                            LogUtil.W(this, "SO-520 case");
                                                            return;
                                                        }


                                                        if (GameState.CurrentGame.IsDoubleWin)
                                                        {
                                                            slotController.gameObject.BroadcastMessage("DoubleWinMessage", SendMessageOptions.DontRequireReceiver);
                                                        }
                                                        else
                                                        {
                                                            slotController.gameObject.BroadcastMessage("DoubleLoseMessage", SendMessageOptions.DontRequireReceiver);
                                                        }

                                                        UpdateInfoBar();

                                                        // This is undone by RiskWait(false) at the end of a
                                                        // winning AnimationSeries.
                                                        slotController.RiskWait(true);
                                                        StartCoroutine(AnimationSeries());
                                                    }, false, true));
    }

    void ReturnToMainGame()
    {
        ResetState();
        slotController.RiskGameEnded();
    }
}
