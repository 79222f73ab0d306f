/*
 * Lets a slot tile select and centre itself. A click sets the list's current position to this
 * tile's ItemIndex. DoCenter centres the tile through a parent UICenterOnChild if there is one,
 * otherwise by springing a clipped parent panel.
 */
using UnityEngine;

public class SlotItemCenterOnClick : MonoBehaviour
{
    public GameObject Item;

    public int ItemIndex;

    private AudioController audioController;

    // Use this for initialization
    void Start()
    {
        // The click sound comes from an AudioController on the object tagged SlotArrowControl;
        // without one, centring is silent.
        var go = GameObject.FindGameObjectWithTag("SlotArrowControl");
        if (go != null)
        {
            audioController = go.GetComponent<AudioController>();
        }
    }

    public void OnClick()
    {
        var go = GameObject.FindGameObjectWithTag("SlotsList");
        if (go != null)
        {
            var sl = go.GetComponent<SlotsList>();

            if (sl != null && sl.GetCurrentPosition() != this.ItemIndex)
            {
                sl.SetCurrentPosition(this.ItemIndex);
            }
        }
    }

    public void DoCenter(bool needSound)
    {
        var centerOnChild = NGUITools.FindInParents<UICenterOnChild>(Item);
        var scrollView = NGUITools.FindInParents<UIPanel>(Item);

        if (centerOnChild != null)
        {
            // A disabled UICenterOnChild skips centring but the sound still plays.
            if (centerOnChild.enabled)
            {
                centerOnChild.CenterOn(transform);
            }

            if (audioController != null && needSound)
            {
                audioController.Play();
            }
        }
        else if (scrollView != null && scrollView.clipping != UIDrawCall.Clipping.None)
        {
            // Calculate the offset
            var scroll = scrollView.GetComponent<UIScrollView>();
            // Negating the tile's position in the panel's space gives the panel offset that puts
            // the tile at the centre. Axes the scroll view cannot move keep the panel's current
            // coordinate.
            var offset = -scrollView.cachedTransform.InverseTransformPoint(transform.position);
            if (!scroll.canMoveHorizontally) offset.x = scrollView.cachedTransform.localPosition.x;
            if (!scroll.canMoveVertically) offset.y = scrollView.cachedTransform.localPosition.y;

            // Spring the panel to this calculated position
            SpringPanel.Begin(scrollView.cachedGameObject, offset, 6f);
        }
    }
}
