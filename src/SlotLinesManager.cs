using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

/// <summary>
/// Presents the wins of a spin to the game's scripts: WinSymbolsMessage with all of them, then one
/// WinMessage a win, lineDelay apart, each adding its amount to the win field, and shows its pay
/// line. SetAnimationPause holds the presentation; ResetState cancels one not yet done and hides
/// the lines.
/// </summary>
public class SlotLinesManager : MonoBehaviour
{
    /// <summary>
    /// The pay line sprites, line n at n - 1, where the scene has them.
    /// </summary>
    public SpriteRenderer[] lines;

    private bool paused;
    private int presentation;
    private WMWinInfo current;

    public void ResetState()
    {
        presentation++;
        current = null;
        HideAllLines();
    }

    public void SetAnimationPause(bool pause)
    {
        paused = pause;
    }

    public void HideAllLines()
    {
        foreach (var line in lines)
        {
            line.enabled = false;
        }
    }

    public void ShowWinningLine()
    {
        if (current != null && current.line > 0 && current.line <= lines.Length)
        {
            lines[current.line - 1].enabled = true;
        }
    }

    /// <summary>
    /// Starts a new presentation: the previous one ends; a ResetState from now on cancels this one.
    /// </summary>
    internal int Prepare()
    {
        ResetState();
        return presentation;
    }

    internal IEnumerator Present(int prepared, List<WMWinInfo> wins, float lineDelay)
    {
        while (paused)
        {
            yield return null;
        }
        if (prepared != presentation)
        {
            yield break;
        }
        BroadcastMessage("WinSymbolsMessage", wins, SendMessageOptions.DontRequireReceiver);
        foreach (var info in wins)
        {
            if (prepared != presentation)
            {
                yield break;
            }
            HideAllLines();
            current = info;
            ShowWinningLine();
            CommonHelper.SlotMenuInfoBar.Win += info.amount;
            BroadcastMessage("WinMessage", info, SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(lineDelay);
            while (paused)
            {
                yield return null;
            }
        }
    }
}
