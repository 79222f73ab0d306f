/*
 * Runs one round of the super game as a chain of broadcasts through the bonus container. Choosing
 * a chest sends a server request, and the reply leads to a win or lose broadcast. After the key
 * animation it sends the open-chest result, and after the chest animation it sends the final chest
 * result and starts a timed sequence. That sequence counts the coefficient into the info bar,
 * broadcasts the score and ends the game. Every branch decides win or lose from
 * GameState.BonusGame, and choosedChestId is shared across all steps.
 */
using UnityEngine;
using System.Collections;
using UnitySlot;

public class GnomeSuperGameController : MonoBehaviour
{
	/// <summary>
	/// Looked up on each enable, and every broadcast goes through it.
	/// </summary>
	private GameObject bonusGameContainer;
    /// <summary>
    /// Set when a chest is chosen, sent with each later broadcast, and used to pick the prize label
    /// to update.
    /// </summary>
    private int choosedChestId;
	public GameObject  gameContainer;
    public SpriteFont[] prizeLabels;
    /// <summary>
    /// Total seconds over which the coefficient countdown is spread.
    /// </summary>
    public float prizeTime = 2;

    private void OnEnable()
    {
        bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        if (bonusGameContainer == null)
        {
            LogUtil.D(this, "Warning! Can't find gameobject with tag 'BonusGameContainer' (GnomeSuperGameController) ");
        }
    }

    public void BonusGameStart()
    {
        ResetState();
    }

    public void SuperGameResetMessage()
    {
        ResetLabels();
    }

    private void ResetState()
    {
        ResetLabels();
		gameContainer.SetActive(false);
	}

    private void ResetLabels()
    {
        for(int i = 0; i < prizeLabels.Length; i++)
            {
                var label = prizeLabels[i];
                if (label != null)
                {
                    label.SetText(string.Empty);
                }
            }
    }

    public void BonusGameWinMessage()
	{
	    gameContainer.SetActive(true);
	}

	public void SuperGameChooseChestMessage(int chestId)
	{
	    choosedChestId = chestId;
        // On error the round skips the animations and goes straight to GameEnded.
        ServerHelper.DoorBonusGameRequest(OnServerResponse, OnServerError);
	}

    private void OnServerError()
    {
        GameEnded();
    }

    private void OnServerResponse()
    {
        // It counts as a win only when both Coef and Score are positive; zero or negative in
        // either gives a loss.
        if (GameState.BonusGame.Coef <= 0 || GameState.BonusGame.Score <= 0)
        {
            bonusGameContainer.BroadcastMessage("SuperGameLoseMessage", choosedChestId, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            bonusGameContainer.BroadcastMessage("SuperGameWinMessage", choosedChestId, SendMessageOptions.DontRequireReceiver);      
        }
    }

    
    public void SuperGameKeyAnimationCompleteMessage()
    {
        if (GameState.BonusGame.Coef <= 0 || GameState.BonusGame.Score <= 0)
        {
            bonusGameContainer.BroadcastMessage("SuperGameOpenChestLoseMessage", choosedChestId, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            bonusGameContainer.BroadcastMessage("SuperGameOpenChestWinMessage", choosedChestId, SendMessageOptions.DontRequireReceiver);
        }
     }

    public void SuperGameOpenAnimationCompleteMessage()
    {
        // Stops any running reset sequence first, so a repeated completion message does not start
        // two of them.
        StopAllCoroutines();
        StartCoroutine(DelayedGameReset());

        if (GameState.BonusGame.Coef <= 0 || GameState.BonusGame.Score <= 0)
        {
            bonusGameContainer.BroadcastMessage("SuperGameChestLoseMessage", choosedChestId, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            bonusGameContainer.BroadcastMessage("SuperGameChestWinMessage", choosedChestId, SendMessageOptions.DontRequireReceiver);
        }
    }

    private IEnumerator DelayedGameReset()
    {
        // The round ends about 7.5 seconds after the open animation completes: 2 seconds here and
        // 5.5 seconds below.
        yield return new WaitForSeconds(2);

        AnimateScore();

        // Starts its own coroutine, so the countdown runs during the 5.5-second wait.
        ShowTotalScore();

        bonusGameContainer.BroadcastMessage("SuperGameShowScoreMessage", choosedChestId, SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(5.5f);

        GameEnded();
    }

    private void GameEnded()
    {
        // Every listener, including the chests, arrow and character, resets before this object
        // hides its game container.
        bonusGameContainer.BroadcastMessage("SuperGameResetMessage", SendMessageOptions.DontRequireReceiver);
        ResetState();

        var slot = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
        if (slot != null)
        {
            SlotController c = slot.GetComponent<SlotController>();
            c.BonusGameEnded();
        }
    }

    private void ShowTotalScore()
    {
        var container = GameObject.FindGameObjectWithTag("InfoBarSlotMenu");
        // The InfoBarSlotMenu object must exist here.
        StartCoroutine(ShowTotalScore(container.GetComponent<SlotMenuInfoBar>()));
    }

    private IEnumerator ShowTotalScore(SlotMenuInfoBar infoBar)
    {
        int coef = GameState.BonusGame.Coef;
        // Time per step is prizeTime divided by Coef; with prizeTime 2 and Coef 4, each step takes
        // 0.5 seconds. For Coef 0 or below the loop is skipped and only the final total is set.
        float time = 1.0f * prizeTime / coef;
        while (coef > 0)
        {
            coef--;
            yield return new WaitForSeconds(time);
            // Tweens the chosen chest's label down by one, so with Coef 4 it goes 4 to 3, then 3
            // to 2, and so on to 0, through tweenOnUpdateCallBack.
            iTween.ValueTo(gameObject, iTween.Hash("from", coef + 1, "to", coef, "time", time, "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "easetype", iTween.EaseType.easeOutQuad));
            SoundManager.Instance.Play("bonus:money");
            ulong bet = (ulong) (GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
            // Inside the loop coef + 1 is at least 1, so each step adds one bet times lines; with
            // bet 10 and 20 lines that is 200 per step.
            infoBar.Win += (ulong)Mathf.Min(1, coef + 1) * bet;
        }

        // The final value is the game's total win, whatever the increments added up to.
        infoBar.Win = (ulong)GameState.CurrentGame.TotalWinScore;

    }

    private void AnimateScore()
    {
    }

    /// <summary>
    /// iTween calls this by name on each tween update with the current value.
    /// </summary>
    private void tweenOnUpdateCallBack(int newValue)
    {
        prizeLabels[choosedChestId].SetText("" + newValue);
    }

}
