/*
 * Red/black double-up game. A choice sends one double request per round and marks the choice on
 * the picker. ShowStepResult then throws the colour that fits the outcome, pushes it to the
 * history strip, shows the win or lose message after resultDelay and returns the delay for that
 * outcome. ResetState clears the choice lock, the message and the picker for the next round.
 */
using UnityEngine;
using UnitySlot;

public class RedBlackRiskController : RiskController
{
    [SerializeField]
    private RedBlackAnimatorBase animator;

    [SerializeField]
    protected SpriteRenderer resultMessage;
    [SerializeField]
    private Sprite winMessage;
    [SerializeField]
    private Sprite loseMessage;
    
    protected bool red;
    protected bool choiceIsMade;
        
    [SerializeField]
    private RedBlackHistoryBase history;
    [SerializeField]
    private RedBlackPicker picker;
    [SerializeField]
    private float winDelay = 1f;
    [SerializeField]
    private float loseDelay = 2f;
    [SerializeField]
    private float resultDelay = 1.2f;

    void Awake()
    {
        if (history != null)
        {
            // Seeds the history with one random icon per slot so the strip starts full.
            for (int height = history.GetHeight(); height > 0; height--)
            {
                history.AddImmediately(animator.GetRandomIcon());
            }
        }
    }

    public virtual void RedChoice()
    {
        if(!choiceIsMade)
        {
            red = true;
            SendRequest(ServerHelper.DoubleRedBlackGameRequest);
            if (picker != null)
            {
                picker.ActivateRed();
            }
        }
        // Set even when it is already true, so later clicks in the same round send nothing until
        // ResetState clears it.
        choiceIsMade = true;
    }

    public virtual void BlackChoice()
    {
        if (!choiceIsMade)
        {
            red = false;
            SendRequest(ServerHelper.DoubleRedBlackGameRequest);
            if (picker != null)
            {
                picker.ActivateBlack();
            }
        }
        choiceIsMade = true;
    }
    
    protected override float ShowStepResult()
    {
        if (resultMessage != null)
        {
            Invoke("SetResultMessage", resultDelay);
        }
        
        Sprite sprite = null;

        // The thrown colour follows choice and outcome: red chosen and won gives true XOR true =
        // false, so RedThrow is used, while red chosen and lost gives BlackThrow.
        if (red ^ GameState.CurrentGame.IsDoubleWin)
        {
            sprite = animator.BlackThrow();
        }
        else
        {
            sprite = animator.RedThrow();
        }
        if (history != null)
        {
            history.Add(sprite);
        }

        return GameState.CurrentGame.IsDoubleWin ? winDelay : loseDelay;
    }

    private void SetResultMessage()
    {
        if (GameState.CurrentGame.IsDoubleWin)
        {
            resultMessage.sprite = winMessage;
        }
        else
        {
            resultMessage.sprite = loseMessage;
        }
    }
    
    protected override void ResetState()
    {
        choiceIsMade = false;
        if (resultMessage != null)
        {
            resultMessage.sprite = null;
        }
        if (picker != null)
        {
            picker.ResetState();
        }
    }
}
