/*
 * Shows one info panel at a time by hiding all five with ResetState and then turning one back on.
 * WinMessage reads the winning line's cells from a bitmask in CurrentSlotInfo and fills the icon
 * sprites with the reel symbols on those cells. It then shows the line number and amount, and
 * starts a two-second coroutine that switches to the risk panel if this was the last win of the
 * spin. Start has to run before any WinMessage, because it finds and caches the slot info and line
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnitySlot;
using UnityEngine;
using UI2d = UI2DSprite;

public class GnomeInfoBoxMain : MonoBehaviour
{
    public GameObject infoGame;
    public GameObject infoWin;
    public GameObject infoRisk;
    public GameObject infoBet;
	public GameObject infoSuper;

    public UILabel lineNumberLabel;
    public UILabel lineScoreLabel;

    public UI2DSprite[] icons;

    public UITable winLineTable;

    private const int reelsNum = 5;
    private const int rowsNum = 3;

    private CurrentSlotInfo _slotInfo;
    private float _lineDelay;
    private float _nextLineTime;


    // Use this for initialization
    private void Start()
    {
        ResetState();
        ShowDoubleGameInfo();

        GameObject slotContainer = GameObject.FindGameObjectWithTag("SlotContainer");
        _slotInfo = slotContainer.GetComponent<CurrentSlotInfo>();
        if (_slotInfo == null)
        {
            LogUtil.W(this, "Cant find 'CurrentSlotInfo'");
        }

        _lineDelay = _slotInfo.lineDelay;
    }

    public void DoubleMessage()
    {
        ShowDoubleGameInfo();
    }

    public void SpinMessage()
    {
        ShowDoubleGameInfo();
    }

    public void WinMessage(WMWinInfo info)
    {
        ResetState();

        List<int> winLineSelect = new List<int>();
        int lineIdx = _slotInfo.linesIndex[info.line - 1];
        for (int i = 0; i < 15; i++)
        {
            if (((1 << i) & lineIdx) != 0)
            {
                winLineSelect.Add(i);
            }
        }

        // Position of this line in the current game's win list, used to read its length and to
        // tell whether it is the last win.
        int lineNum = GameState.CurrentGame.WinLines.ToList().IndexOf(info.line);
        // The sign gives the direction and the magnitude gives how many symbols matched, so -3
        // means three symbols counted from the far end.
        int dir = GameState.CurrentGame.WinLinesLength[lineNum];
        if (dir < 0) winLineSelect.Reverse();
        for (int i = 0; i < icons.Length; i++)
        {
            // For a negative direction both the cell list and the icon index are reversed, so
            // icons keep the line's cell order but the active ones are the last |dir|; with 5
            // icons and dir -3, icons 4, 3 and 2 are shown. The line must select at least as many
            // cells as there are icons.
            UI2d icon = icons[dir>0?i:icons.Length-1-i];
            // Reel symbols are 1-based ids, hence the minus one when indexing the icon sprites.
            icon.sprite2D = _slotInfo.icons[GameState.CurrentGame.ReelSymbols[winLineSelect[i]] - 1];

            if (i < Mathf.Abs(dir))
            {
                icon.gameObject.SetActive(true);
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }

        infoWin.SetActive(true);

        lineNumberLabel.text = info.line.ToString();
        lineScoreLabel.text = StringUtil.FormatMoney(info.amount);
        // Relays the table out after the labels change width.
        winLineTable.Reposition();

        // Every Show method calls StopAllCoroutines, so any later panel switch cancels this
        // pending check.
        StartCoroutine(ShowWinLinesInfo(info, lineNum == GameState.CurrentGame.WinLines.Count - 1));
    }

    private IEnumerator ShowWinLinesInfo(WMWinInfo info, bool last)
    {
        yield return new WaitForSeconds(2.0f);
        if (last)
        {
            ShowTakeOrWin();
        }
    }

    private void SpinCompleteMessage()
    {  
    }

    public void BonusMessage()
    {
        ShowSuperGame();
    }

    private void ShowSuperGame()
    {
        ResetState();

        infoSuper.SetActive(true);

        StopAllCoroutines();
    }

    private void ShowTakeOrWin()
    {
        ResetState();

        infoRisk.SetActive(true);

        StopAllCoroutines();
    }

    private void ShowDoubleGameInfo()
    {
        ResetState();

        infoGame.SetActive(true);

        StopAllCoroutines();
    }




    /// <summary>
    /// Hides all five panels so the caller can turn on exactly one.
    /// </summary>
    private void ResetState()
    {
        infoRisk.SetActive(false);
        infoWin.SetActive(false);
        infoGame.SetActive(false);
        infoBet.SetActive(false);
		infoSuper.SetActive(false);
    }
}
