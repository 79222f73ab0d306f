using UnityEngine;

/// <summary>
/// Plays a clip of the slot's SlotAnimationLibrary on the SpriteRenderer beside it.
/// </summary>
public class SlotAnimationPlayer : MonoBehaviour
{
    private SlotAnimation clip;
    private float time;

    /// <summary>
    /// True while a clip plays; false stops it on its current frame.
    /// </summary>
    public bool Animate { get; set; }

    /// <summary>
    /// Plays the clip of that name from its first frame; an unknown name changes nothing.
    /// </summary>
    public void TryPlayClip(string clipName)
    {
        var library = GetComponentInParent<SlotAnimationLibrary>();
        var found = library != null ? library.GetAnimation(clipName) : null;
        if (found == null || found.frames.Length == 0)
        {
            return;
        }
        clip = found;
        time = 0;
        Animate = true;
        ShowFrame(0);
    }

    void Update()
    {
        if (!Animate)
        {
            return;
        }
        time += Time.deltaTime;
        var frame = (int)(time * clip.frameRate);
        if (frame >= clip.frames.Length && !clip.loop)
        {
            Animate = false;
            frame = clip.frames.Length - 1;
        }
        ShowFrame(frame % clip.frames.Length);
    }

    private void ShowFrame(int frame)
    {
        GetComponent<SpriteRenderer>().sprite = clip.frames[frame];
    }
}
