/*
 * Shows one grid cell's win overlay: its frame, its animation clip and its draw order over the
 * reels. Playing a clip sorts it at 5 and 6, and showing a frame raises it to 11 and 12. HideFrame
 * lowers it back to at most 5 and 6, and Hide drops it to 2 and 4 and deactivates the object.
 */
using UnityEngine;

public class WinningIcon : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer frameRenderer = null;
    [SerializeField]
    private SlotAnimationPlayer iconAnimationPlayer = null;
    [SerializeField]
    private SpriteRenderer blackBack = null;
    [SerializeField]
    private SpriteRenderer icon = null;

    public void PlayWinClip(int symbol)
    {
        PlayClip(symbol.ToString() + ":win:overlay");
    }
    public void PlayClip(string clipName)
    {
        gameObject.SetActive(true);
        iconAnimationPlayer.TryPlayClip(clipName);
        blackBack.sortingOrder = 5;
        icon.sortingOrder = 6;
    }

    public void Show()
    {
        icon.enabled = true;
        blackBack.enabled = true;
    }

    public void PlayFreeGameClip(int symbol)
    {
        gameObject.SetActive(true);
        iconAnimationPlayer.TryPlayClip(symbol.ToString() + ":freegame");
        icon.enabled = false;
        blackBack.enabled = false;
    }
    public void ShowFrame(Sprite frame)
    {
        gameObject.SetActive(true);
        frameRenderer.sprite = frame;
        blackBack.sortingOrder = 11;
        icon.sortingOrder = 12;
    }
    /// <summary>
    /// Mathf.Min only lowers: an icon sorted at 2 and 4 by Hide stays there instead of being raised
    /// to 5 and 6.
    /// </summary>
    public void HideFrame()
    {
        frameRenderer.sprite = null;
        blackBack.sortingOrder = Mathf.Min(blackBack.sortingOrder, 5);
        icon.sortingOrder = Mathf.Min(icon.sortingOrder, 6);
    }
    /// <summary>
    /// Hide must come after HideFrame, since it sets orders lower than HideFrame allows. It also
    /// clears the animation sprite before the object is turned off.
    /// </summary>
    public void Hide()
    {
        HideFrame();
        blackBack.sortingOrder = 2;
        icon.sortingOrder = 4;
        iconAnimationPlayer.Animate = false;
        iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
        gameObject.SetActive(false);
    }
}
