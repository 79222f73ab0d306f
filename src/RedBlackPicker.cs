/*
 * Shows the red or black choice by enabling its sprite renderer; ResetState, also run in Awake,
 * hides both, and activating one does not hide the other.
 */
using UnityEngine;

public class RedBlackPicker : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer redPicker;
    [SerializeField]
    private SpriteRenderer blackPicker;

    public virtual void Awake()
    {
        ResetState();
    }

    public virtual void ResetState()
    {
        redPicker.enabled = false;
        blackPicker.enabled = false;
    }

    public virtual void ActivateRed()
    {
        redPicker.enabled = true;
    }

    public virtual void ActivateBlack()
    {
        blackPicker.enabled = true;
    }
}
