using UnityEngine;

/// <summary>
/// A named sprite clip of the slot's SlotAnimationLibrary.
/// </summary>
public class SlotAnimation : MonoBehaviour
{
    public string ClipName;

    public Sprite[] frames;

    public float frameRate = 12f;

    public bool loop = true;
}
