/*
 * Contract for a result history strip: its length, an instant fill and an animated add.
 */
using UnityEngine;
using UnitySlot;

public abstract class RedBlackHistoryBase : MonoBehaviour
{
    public abstract int GetHeight();
    public abstract void AddImmediately(Sprite sprite);
    public abstract void Add(Sprite sprite);
}
