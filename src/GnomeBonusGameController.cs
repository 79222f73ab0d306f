/*
 * Runs one wagon-choosing bonus round through broadcasts on the "BonusGameContainer"-tagged
 * object. Enabling it broadcasts BonusGameStart. A lever choice stores the wagon number and asks
 * the server for the result, and then the gnome's lever animation starts. When the lever finishes,
 * Coef decides whether a win or a lose message goes out. When the wagon finishes, the round ends
 * if StartDoorGame is set or no lives remain: the wagon labels are counted down into the info bar,
 * then a win or reset broadcast follows, and after a reset control returns to SlotController.
 */
using System.Collections;
using UnityEngine;

public class GnomeBonusGameController : MonoBehaviour
{
    /// <summary>
    /// Lever number from the latest choice. It goes out with each later broadcast of the round, and
    /// receivers compare it with their own name.
    /// </summary>
    int wagonActivated;

    GameObject bonusGameContainer;

    public bool isDebug;

    public GameObject gameContainer;
    public SpriteFont[] labelsWagons;

    public float labelAnimationTime = 2;

    void OnEnable()
    {
        bonusGameContainer = GameObject.FindGameObjectWithTag("BonusGameContainer");
        if (bonusGameContainer == null)
            LogUtil.D(this, "Warning! Can't find gameobject with tag 'BonusGameContainer'");
        bonusGameContainer.BroadcastMessage("BonusGameStart", SendMessageOptions.DontRequireReceiver);
    }

    void ResetState()
    {
        gameContainer.SetActive(true);
    }

    public void BonusGameStart()
    {
        ResetState();
    }

    public void BonusGameWinMessage()
    {
        gameContainer.SetActive(false);
    }

    public void BonusGameGnomeLeverCompleteMessage()
    {
        if (UnitySlot.GameState.BonusGame.Coef > 0)
            bonusGameContainer.BroadcastMessage("BonusGameWagonWinMessage", wagonActivated, SendMessageOptions.DontRequireReceiver);
        else
            bonusGameContainer.BroadcastMessage("BonusGameWagonLoseMessage", wagonActivated, SendMessageOptions.DontRequireReceiver);
    }

    public void BonusGameChooseWagonMessage(int leverNum)
    {
        wagonActivated = leverNum;
		UnitySlot.ServerHelper.SafeBonusGameRequest(OnSafeBonusGameRequest,OnSafeBonusError);
    }
    void OnSafeBonusError()
    {
    	GameEnded();
    }
    void OnSafeBonusGameRequest()
    {
    	// With isDebug set, the lever and wagon animations are skipped and the end-of-round check
    	// runs at once.
    	if (isDebug)
        {
            LogUtil.D(this, "======== **** GnomeBonusGameController DEBUG enabled. skipping animations **** ======== ");
            BonusGameGnomeWagonCompleteMessage();
            return;
        }
        bonusGameContainer.BroadcastMessage("BonusGameLeverStartMessage", wagonActivated, SendMessageOptions.DontRequireReceiver);
    }

    public void BonusGameGnomeWagonCompleteMessage()
    {
        if (UnitySlot.GameState.BonusGame.StartDoorGame)
        {
            // StopAllCoroutines stops a second end message from running two countdowns at the same
            // time.
            StopAllCoroutines();
            StartCoroutine(DelayedGameWin());
            return;
        }
        
        // If neither branch is taken, lives remain and the round waits for another lever choice.
        if (UnitySlot.GameState.BonusGame.Lives < 1)
        {
            bonusGameContainer.BroadcastMessage("BonusGameLoseMessage", wagonActivated, SendMessageOptions.DontRequireReceiver);
            StopAllCoroutines();
            StartCoroutine(DelayedGameReset());
            return;
        }
    }

    IEnumerator DelayedGameWin()
    {
        yield return StartCoroutine(CountdownAllWagons());
        yield return new WaitForSeconds(1f);
        bonusGameContainer.BroadcastMessage("BonusGameWinMessage", wagonActivated, SendMessageOptions.DontRequireReceiver);
    }

    IEnumerator DelayedGameReset()
    {
        yield return StartCoroutine(CountdownAllWagons());
        yield return new WaitForSeconds(1f);
        bonusGameContainer.BroadcastMessage("BonusGameResetMessage", SendMessageOptions.DontRequireReceiver);
        GameEnded();
    }

    IEnumerator CountdownAllWagons()
    {
        for (int i=0;i<labelsWagons.Length;i++)
        {
            yield return StartCoroutine(CountdownWagon(labelsWagons[i]));
        }
        yield return new WaitForEndOfFrame();
    }

    IEnumerator CountdownWagon(SpriteFont spriteFont)
    {
        var infoBar = GameObject.FindGameObjectWithTag("InfoBarSlotMenu");
        var bar = infoBar.GetComponent<SlotMenuInfoBar>();
        int currentValue = 0;
        int.TryParse(spriteFont.text, out currentValue);

        // The decrement happens after the test. With text "3" the loop shows 2, then 1, then 0, so
        // it runs three times and adds Bet × Lines to the bar's win each time. Empty or
        // non-numeric text parses to 0 and skips the loop.
        while (currentValue-- > 0)
        {
            spriteFont.SetText(currentValue.ToString());
            UnitySlot.SoundManager.Instance.Play("bonus:money");
            yield return new WaitForSeconds(0.05f);
            bar.Win += (ulong)(UnitySlot.GameState.CurrentGame.Bet * UnitySlot.GameState.CurrentGame.Lines);
        }
        yield return new WaitForEndOfFrame();
        // The running sum is then replaced by TotalWinScore, so the bar ends on the total from
        // game state.
        bar.Win = (ulong)UnitySlot.GameState.CurrentGame.TotalWinScore;
    }

    void GameEnded()
    {
        ResetState();
        var slotGameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
        if (slotGameContainer != null)
        {
            var slotController = slotGameContainer.GetComponent<SlotController>();
            slotController.BonusGameEnded();
        }
    }
}
