using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnitySlot;

/// <summary>
/// Draws and spins the slot's five reels under CurrentSlotInfo.reels. A reel is a ring of five
/// icons a unit apart moving down, its children from the bottom up, the middle three visible (rows
/// 0 to 2, top down). Stopping, it takes the symbols of GameState.CurrentGame.ReelSymbols as they
/// come round, the bottom row's first, sends SetIconMessage(reel * 3 + k) for the k-th of them, and
/// settles with StopReelMessage(reel).
/// </summary>
public class SlotReelsManager : MonoBehaviour
{
    private const int ReelCount = 5;
    private const int RowCount = 3;
    private const int RingSize = RowCount + 2;

    private readonly List<Reel> reels = new List<Reel>();
    private CurrentSlotInfo slot;
    private Sprite[] icons;

    private class Reel
    {
        public Transform[] Ring;
        public SpriteRenderer[] Rows = new SpriteRenderer[RowCount];
        public bool Spinning;
        public Queue<int> Pending;
        public int Placed;
    }

    public CurrentSlotInfo GetSlotInfo()
    {
        return slot;
    }

    public Vector2 GetReelsSize()
    {
        return new Vector2(ReelCount, RowCount);
    }

    /// <summary>
    /// The symbol sprites the reels draw from now on (index symbol - 1).
    /// </summary>
    public void FillIcons(Sprite[] icons)
    {
        this.icons = icons;
    }

    /// <summary>
    /// Draws the visible cells from the current GameState.CurrentGame.ReelSymbols.
    /// </summary>
    public void RedrawReels()
    {
        var symbols = GameState.CurrentGame.ReelSymbols;
        for (var cell = 0; cell < reels.Count * RowCount && cell < symbols.Count; cell++)
        {
            reels[cell / RowCount].Rows[cell % RowCount].sprite = Icon(symbols[cell]);
        }
    }

    /// <summary>
    /// Plays the win clip on the given cells, by default those holding the symbol of the pending
    /// super game (the slot's symbol of its keyword where the game names none); false stops them
    /// and redraws.
    /// </summary>
    public void AnimateBonusCells(bool on, List<int> cells = null)
    {
        var symbols = GameState.CurrentGame.ReelSymbols;
        if (cells == null)
        {
            var games = GameState.CurrentGame.CurrentSuperGames;
            var symbol = games.Count == 0 ? 0 : games[0].Symbol != 0 ? games[0].Symbol
                : slot.superGames.Where(game => game.Keyword == games[0].Keyword).Select(game => game.Symbol).FirstOrDefault();
            cells = new List<int>();
            for (var cell = 0; symbol != 0 && cell < symbols.Count; cell++)
            {
                if (symbols[cell] == symbol)
                {
                    cells.Add(cell);
                }
            }
        }
        foreach (var reel in reels)
        {
            foreach (var row in reel.Rows)
            {
                row.GetComponent<SlotAnimationPlayer>().Animate = false;
            }
        }
        if (!on)
        {
            RedrawReels();
            return;
        }
        foreach (var cell in cells)
        {
            reels[cell / RowCount].Rows[cell % RowCount].GetComponent<SlotAnimationPlayer>().TryPlayClip(symbols[cell] + ":win:overlay");
        }
    }

    internal void Init(CurrentSlotInfo info)
    {
        slot = info;
        icons = info.icons;
        reels.Clear();
        for (var r = 0; r < ReelCount; r++)
        {
            var reel = new Reel { Ring = new Transform[RingSize] };
            var reelObject = new GameObject("Reel" + r);
            reelObject.transform.SetParent(info.reels, false);
            reelObject.transform.localPosition = new Vector3(r - ReelCount / 2, 0, 0);
            for (var k = 0; k < RingSize; k++)
            {
                var icon = new GameObject();
                icon.transform.SetParent(reelObject.transform, false);
                icon.AddComponent<SpriteRenderer>().sprite = Icon(Random.Range(1, icons.Length + 1));
                icon.AddComponent<SlotAnimationPlayer>();
                reel.Ring[k] = icon.transform;
            }
            Lay(reel);
            reels.Add(reel);
        }
        RedrawReels();
    }

    internal void StartSpin()
    {
        AnimateBonusCells(false, new List<int>());
        foreach (var reel in reels)
        {
            Lay(reel);
            reel.Spinning = true;
            reel.Pending = null;
            reel.Placed = 0;
        }
    }

    /// <summary>
    /// Stops the reels left to right, delay apart, on the symbols in the game state, and waits
    /// until the last one has settled.
    /// </summary>
    internal IEnumerator Stop(float delay)
    {
        var symbols = GameState.CurrentGame.ReelSymbols;
        for (var r = 0; r < reels.Count; r++)
        {
            reels[r].Pending = new Queue<int>();
            for (var cell = r * RowCount + RowCount - 1; cell >= r * RowCount; cell--)
            {
                reels[r].Pending.Enqueue(cell < symbols.Count ? symbols[cell] : 0);
            }
            yield return new WaitForSeconds(delay);
        }
        while (reels.Exists(reel => reel.Spinning))
        {
            yield return null;
        }
    }

    void Update()
    {
        for (var r = 0; r < reels.Count; r++)
        {
            var reel = reels[r];
            if (!reel.Spinning)
            {
                continue;
            }
            foreach (var icon in reel.Ring)
            {
                var position = icon.localPosition;
                position.y -= slot.slotSpeed * Time.deltaTime;
                if (position.y < -RingSize / 2f)
                {
                    position.y += RingSize;
                    Wrap(reel, r, icon);
                }
                icon.localPosition = position;
            }
            var bottom = reel.Rows[RowCount - 1].transform;
            if (reel.Placed == RowCount && bottom.localPosition.y <= -(RowCount / 2))
            {
                var offset = -(RowCount / 2) - bottom.localPosition.y;
                foreach (var icon in reel.Ring)
                {
                    icon.localPosition += new Vector3(0, offset, 0);
                }
                reel.Spinning = false;
                ShowWindow(reel);
                BroadcastMessage("StopReelMessage", r, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                ShowWindow(reel);
            }
        }
    }

    private void Wrap(Reel reel, int r, Transform icon)
    {
        var renderer = icon.GetComponent<SpriteRenderer>();
        if (reel.Pending == null || reel.Pending.Count == 0)
        {
            renderer.sprite = Icon(Random.Range(1, icons.Length + 1));
            return;
        }
        var k = reel.Placed++;
        renderer.sprite = Icon(reel.Pending.Dequeue());
        reel.Rows[RowCount - 1 - k] = renderer;
        BroadcastMessage("SetIconMessage", r * RowCount + k, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Puts a reel's icons back in their places at rest, a unit apart from the bottom up, the rows
    /// showing what they showed (a game script may have moved the icons).
    /// </summary>
    private static void Lay(Reel reel)
    {
        var shown = reel.Rows.Select(row => row != null ? row.sprite : null).ToArray();
        for (var k = 0; k < RingSize; k++)
        {
            reel.Ring[k].localPosition = new Vector3(0, k - RingSize / 2, 0);
        }
        for (var row = 0; row < RowCount; row++)
        {
            reel.Rows[row] = reel.Ring[RowCount - row].GetComponent<SpriteRenderer>();
            reel.Rows[row].sprite = shown[row] ?? reel.Rows[row].sprite;
        }
        ShowWindow(reel);
    }

    private static void ShowWindow(Reel reel)
    {
        foreach (var icon in reel.Ring)
        {
            var visible = Mathf.Abs(icon.localPosition.y) < RowCount / 2f;
            icon.GetComponent<SpriteRenderer>().enabled = visible;
            icon.name = visible ? "Row" + Mathf.RoundToInt(RowCount / 2 - icon.localPosition.y) : "Hidden";
        }
    }

    private Sprite Icon(int symbol)
    {
        return symbol >= 1 && symbol <= icons.Length ? icons[symbol - 1] : null;
    }
}
