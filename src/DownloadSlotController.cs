/*
 * Holds a download callback for the slot-download popup, runs it when StartDownload is called and
 * then closes the "DownloadSlot" popup whether or not a callback was set.
 */
using System;
using UnityEngine;

public class DownloadSlotController : MonoBehaviour
{
    public UILabel title;
    public UILabel description;

    private Action downloadAction;

    public void SetText(string title, string description)
    {
        // A label is only overwritten when both its current text and the new value are non-null; a
        // null argument keeps the old text.
        if (this.title.text != null && title != null)
        {
            this.title.text = title;
        }

        if (this.description.text != null && description != null)
        {
            this.description.text = description;
        }
    }

    public void SetDownloadAction(Action action)
    {
        this.downloadAction = action;
    }

    public void StartDownload()
    {
        if (downloadAction != null)
        {
            downloadAction();
        }
        PopupManager.Close("DownloadSlot");
    }
}
