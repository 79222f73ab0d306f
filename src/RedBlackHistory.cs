/*
 * Red/black history strip with a current slot and height past slots; Add shows a result in the
 * current slot and, on a double win, moves it into the strip one second later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

public class RedBlackHistory : RedBlackHistoryBase
{
    private const int height = 5;

    [SerializeField]
    private Sprite defaultBack;
    [SerializeField]
    private SpriteRenderer current;
    [SerializeField]
    private SpriteRenderer[] historySlots;

    private List<Sprite> history = new List<Sprite>();

    private void OnEnable()
    {
        // On re-enable, a result still in the current slot is moved into the strip.
        if (current.sprite != defaultBack && history.Count > 0)
        {
            Shift();
        }
    }

    public override int GetHeight()
    {
        return height;
    }

    public override void AddImmediately(Sprite sprite)
    {
        historySlots[history.Count].sprite = sprite;
        history.Add(sprite);
    }

    public override void Add(Sprite sprite)
    {
        current.sprite = sprite; 
        if (GameState.CurrentGame.IsDoubleWin)
        {
            Invoke("Shift", 1f);
        }
    }

    /// <summary>
    /// Appends the current sprite, drops the oldest and redraws every slot; history must already
    /// hold height entries, which AddImmediately fills in order.
    /// </summary>
    private void Shift()
    {
        history.Add(current.sprite);
        current.sprite = defaultBack;

        history.RemoveAt(0);
        for (int i = 0; i < height; i++)
        {
            historySlots[i].sprite = history[i];
        }
    }
}
