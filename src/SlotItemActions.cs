/*
 * Drives one tile in the slot list. It tints the icon, shows lock, download, update, soon and new
 * markers, and eases the tile toward full size when it is the active item. It also runs slot
 * downloads through SessionData and launches the slot after fetching its bets. OnRefresh receives
 * the active index and sets the scale target, while the UpdateIcon coroutine applies the scale and
 * decides playability for the active tile. The download error and completion callbacks go through
 * Loom to the main thread.
 */
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;

using Frankfort.Threading;

using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

using UnitySlot;

using GUI = UnityEngine.GUI;

public class SlotItemActions : MonoBehaviour
{
    public UI2DSprite Icon;
    public GameObject ProgressBar;
    public GameObject DownloadButton;
    public GameObject UpdateButton;
    public GameObject LockedSprite;
    public UILabel RequiredLevel;
    public GameObject Soon;
    public GameObject NewSlot;

    public BoxCollider SlotCollider;

    public UnitySlot.SlotInfo SlotInfo;

    /// <summary>
    /// Records which button started the download, so a failed download shows that same button
    /// again.
    /// </summary>
    private bool IsUpdateSlot = false;

    private bool initialized = false;
    /// <summary>
    /// True from BeginDownload until its error or completion callback. While it is set,
    /// RefreshSlotItem does a full redraw and keeps both buttons hidden.
    /// </summary>
    private bool isDownloading;
    /// <summary>
    /// This tile's index, taken from SlotItemCenterOnClick.ItemIndex; it stays 0 if that component
    /// is absent.
    /// </summary>
    private int currentSlotIndex;
    /// <summary>
    /// The active index last passed to OnRefresh. UpdateIcon checks playability only while it
    /// equals currentSlotIndex.
    /// </summary>
    private int activeSlotIndex = 0;

    public Vector3 preview = new Vector3(0.6f, 0.6f, 0.6f);
    public Vector3 normal = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// UpdateIcon eases the scale toward this value. OnRefresh sets it to normal for the active
    /// tile and to preview for the others.
    /// </summary>
    private Vector3 target = new Vector3(0.6f, 0.6f, 0.6f);
    private SlotItemCenterOnClick CenterOnClick;

    /// <summary>
    /// Set by UpdateIcon when the active tile is playable; Play does nothing while this is false.
    /// </summary>
    bool isCanPlay = false;

    void Start()
    {
        initialized = false;
        CenterOnClick = gameObject.GetComponent<SlotItemCenterOnClick>();
        if (CenterOnClick != null)
        {
            currentSlotIndex = CenterOnClick.ItemIndex;
        }

        if (Icon != null)
        {
            LogUtil.D(this, "Load slot icon for => " + SlotInfo.Id);
            // The sprite comes from the Resources path cache/<slot id>; if nothing is found there,
            // the icon gets null.
            Icon.sprite2D = (Sprite)Resources.Load(string.Format("cache/{0}", SlotInfo.Id), typeof(Sprite));
            StartCoroutine(UpdateIcon());
        }
    }

    private IEnumerator UpdateIcon()
    {
        while (true)
        {
            //We will only configure enabled state at 33 times per second  
            yield return new WaitForSeconds(0.03f);

            // Each step closes 7 × fixedDeltaTime of the gap. With the default 0.02 fixed step
            // that is 14%, so going from 0.6 toward 1 the first step reaches 0.656.
            transform.localScale = Vector3.Lerp(transform.localScale, target, 7 * Time.fixedDeltaTime);

            // Once isCanPlay is true, this stops re-evaluating until an OnRefresh for another
            // index clears it.
            if (activeSlotIndex == currentSlotIndex && !isCanPlay)
            {
                bool isSlotUpdate = SlotInfo.UpdateSlot;
                bool isSlotLocked = !IsReachedRequiredLevel() || SlotInfo.ComingSoon;
                // A tile is unavailable if it is below the required level, coming soon, still to
                // download or mid-download, or flagged for update.
                bool isSlotNotAvailable = isSlotLocked || IsSlotDownloadable() || isSlotUpdate;

                isCanPlay = !isSlotNotAvailable;
                this.SlotCollider.enabled = !isSlotNotAvailable;
            }
        }
    }

    /// <summary>
    /// Returns false below the required level. Otherwise it returns true when the slot is not on
    /// the device, or when a download has started and not finished. It also clears IsStartDownload
    /// for a slot not yet on the device.
    /// </summary>
    private bool IsSlotDownloadable()
    {
        bool result = false;

        if (IsReachedRequiredLevel())
        {
            bool slotDownloaded = User.IsSlotDownloaded(SlotInfo.Id);

            if (!slotDownloaded)
            {
                SlotInfo.IsStartDownload = false;
            }

            if (!slotDownloaded)
            {
                if (!SlotInfo.IsStartDownload)
                {
                    result = true;
                }               
            }

            if (SlotInfo.IsStartDownload && !SlotInfo.IsFinishDownload)
            {
                result = true;
            }
        }

        return result;
    }

    private bool IsReachedRequiredLevel()
    {
        return User.Level >= SlotInfo.MinLevel;
    }
    
    void OnBecameVisible()
    {
        LogUtil.D(this, "OnBecameVisible");
        // Visibility sets the collider directly and can override what UpdateIcon last set.
        this.SlotCollider.enabled = true;
    }
    
    void OnBecameInvisible()
    {
        LogUtil.D(this, "OnBecameInvisible");
        this.SlotCollider.enabled = false;
    }

    public void OnRefresh(int slotIndex, bool needSound )
    {
        activeSlotIndex = slotIndex;
        if (slotIndex == CenterOnClick.ItemIndex)
        {
            CenterOnClick.DoCenter(needSound);
            LogUtil.D(string.Format("Slot index [{0}] do center", slotIndex) );
            target = normal;
        }
        else
        {
            // Other tiles shrink to preview scale, lose playability and get their collider
            // enabled.
            target = preview;
            isCanPlay = false;
            this.SlotCollider.enabled = true;
        }

        RefreshSlotItem();
    }

    public void RefreshSlotItem()
    {
        bool isSlotUpdate = SlotInfo.UpdateSlot;
        bool isSlotLocked = !IsReachedRequiredLevel() || SlotInfo.ComingSoon;
        bool isSlotNotAvailable = isSlotLocked || IsSlotDownloadable() || isSlotUpdate;

        // A full redraw happens only when the icon is visible, on the first call, or during a
        // download; otherwise only the download button is updated.
        if (Icon.isVisible || !initialized || isDownloading)
        {
            Icon.color = isSlotNotAvailable ? Constants.DisabledSlotGray : Constants.White;
            Icon.MakePixelPerfect();
            DownloadButton.SetActive(IsSlotDownloadable() && !SlotInfo.ComingSoon && !isDownloading);
            UpdateButton.SetActive(User.IsSlotDownloaded(SlotInfo.Id) && SlotInfo.UpdateSlot && !isDownloading);
            
            // The soon and new markers change only when neither button is shown, so a button takes
            // precedence over them.
            if (!DownloadButton.activeSelf && !UpdateButton.activeSelf)
            {
                Soon.SetActive(SlotInfo.ComingSoon);
                NewSlot.SetActive(SlotInfo.NewSlot);
            }

            // For coming-soon slots, the lock marker and required-level text are left untouched.
            if (LockedSprite && !SlotInfo.ComingSoon)
            {
                LockedSprite.gameObject.SetActive(isSlotLocked);
                RequiredLevel.text = SlotInfo.MinLevel.ToString();
            }

            if (!initialized)
            {
                initialized = true;
            }

            // The tile's widget stays 10 units larger than the icon, so a 200×150 icon gives
            // 210×160.
            gameObject.GetComponent<UIWidget>().width = Icon.GetComponent<UIWidget>().width + 10;
            gameObject.GetComponent<UIWidget>().height = Icon.GetComponent<UIWidget>().height + 10;
        }
        else
        {
            DownloadButton.SetActive(IsSlotDownloadable() && !SlotInfo.ComingSoon);
        }
    }

    public void UpdateSlot()
    {
        IsUpdateSlot = true;
        PrepareDownloadSlot();
    }

    public void DownloadSlot()
    {
        IsUpdateSlot = false;
        PrepareDownloadSlot();
    }
    
    public void PrepareDownloadSlot()
    {
        long freeSpace = long.MaxValue;
        if (freeSpace < SlotInfo.NeedSize)
        {
            this.ShowInstallErrorDialog(this.SlotInfo.NeedSize);
        }
        else
        {
            // SlotSize is treated as bytes and shown in megabytes to two decimals; for example,
            // 5,767,168 bytes shows as 5.5.
            double downloadableSize = this.SlotInfo.SlotSize / 1024.0 / 1024.0;
            this.ShowDownloadDialog(string.Empty, string.Format("Вы действительно хотите скачать\nданный автомат объемом {0} Мб?", Math.Round(downloadableSize, 2)));
        }
    }
    
    private void BeginDownload()
    {
        LogUtil.D(this, "slotInfoItem.SlotSize " + SlotInfo.SlotSize);

        var progress = this.ProgressBar.GetComponent<ProgressBar>();
        LogUtil.D("loading slot " + SlotInfo.URL);
        this.ProgressBar.SetActive(true);

        RefreshSlotItem();
        DownloadButton.SetActive(false);
        UpdateButton.SetActive(false);
        // IsStartDownload is set here and IsFinishDownload only on completion, and Play refuses to
        // launch between the two.
        SlotInfo.IsStartDownload = true;
        isDownloading = true;

        SessionData.Instance.DownloadSlots(
        SlotInfo, delegate(WebException e)
        {
            Loom.DispatchToMainThread(() =>
            {
                PhoneUtils.ShowToast("Произошла ошибка во время загрузки. Попробуйте позже.", true);
                // On error the slot is removed through User.DeleteSlot, the pressed button
                // returns, and isDownloading clears so the download can be retried.
                User.DeleteSlot(SlotInfo.Id);
                LogUtil.E(this, string.Format("Download slot error: {0}", e.StackTrace));

                this.ProgressBar.SetActive(false);
                if (IsUpdateSlot)
                {
                    UpdateButton.SetActive(true);
                }
                else
                {
                    DownloadButton.SetActive(true);
                }

                isDownloading = false;
            });
        },
        delegate
        {
            Loom.DispatchToMainThread(() =>
                                      {
                                          LogUtil.D("Complete slot download.");

                                          this.ProgressBar.SetActive(false);

                                          // Marks the download finished, records the new version
                                          // and clears the update flag before the redraw, so the
                                          // tile no longer shows update or download buttons.
                                          SlotInfo.IsFinishDownload = true;
                                          User.UpdateSlotVersion(SlotInfo.Id);
                                          SlotInfo.UpdateSlot = false;
                RefreshSlotItem();
                                          isDownloading = false;
                                      });
        },
        delegate(object s, DownloadProgressChangedEventArgs e)
        {
            // Progress is reported as a percentage against a maximum of 100.
            progress.MaxValue = 100f;
            progress.CurrentValue = e.ProgressPercentage;
            LogUtil.D(string.Format("Downloading percent {0}%", e.ProgressPercentage));
        });
    }
    
    private void ShowDownloadDialog(string title, string message)
    {
        PopupManager.Open("DownloadSlot");
        // The popup is found by its instantiated name, DownloadSlot(Clone). If it or its
        // controller is missing, no download action is attached.
        var downloadSlotPopup = GameObject.Find(string.Format("{0}(Clone)", "DownloadSlot"));
        if (downloadSlotPopup != null)
        {
            var dlc = downloadSlotPopup.GetComponent<DownloadSlotController>();
            if (dlc != null)
            {
                dlc.SetText(SlotInfo.Title, message);
                dlc.SetDownloadAction(() =>
                {
                    DownloadButton.SetActive(false); BeginDownload();
                });
            }
        }
    }
    
    private void ShowInstallErrorDialog(long notEnoughSize)
    {
        // Adds a 300 KB margin to the shortfall and converts to megabytes, so 1,048,576 bytes
        // becomes about 1.29.
        long margin = 1024*300;

        double not_enough = (notEnoughSize + margin) / 1024.0 / 1024.0;

        string message = string.Format("На Вашем устройстве недостаточно места для завершения установки, пожалуйста, освободите \"{0} Мб\" и перезапустите приложение.", not_enough);

        NativeDialogs.Instance.ShowMessageBox(string.Empty, message, new string[] { "Закрыть" }, false,
        (action) =>
        {
            switch (action)
            {
                case "Закрыть":
                    break;
            }
        });
    }

    public void OpenSoonPopup()
    {
        // The follow popup opens only while the follow bonus is not yet obtained, and this slot's
        // title is stored for it.
        if (!SessionData.Instance.IsOkFollowBonusObtained)
        {
            SessionData.Instance.SoonSlotName = SlotInfo.Title;
            PopupManager.Open("FollowSlot");
        }
    }
    
    public void Play()
    {
        if (isCanPlay)
        {
            // A download that has started but not finished blocks launching.
            if (!SlotInfo.IsStartDownload || SlotInfo.IsFinishDownload)
            {
                GamePrefs.Add("selectedSlot", SlotInfo.Id);
                GamePrefs.Add("selectedSlotIndex", CenterOnClick != null ? CenterOnClick.ItemIndex : 0);
                LogUtil.D(this, string.Format("Starting game [Id: {0}, name: {1}, minLevel: {2}]", SlotInfo.Id, SlotInfo.Name, SlotInfo.MinLevel));
                PopupManager.OpenSystemPopup();
                var session = SessionData.Instance;
                var obtainBetsHandler = new StateHandler(new StateRequest(SlotInfo.Id)).AddOkListener(
                response =>
                {
                    Loom.DispatchToMainThread(() =>
                    {
                        session.Bets = response.Bets;
                        // A stored default bet of zero or less is replaced by the server's value;
                        // a positive one is kept.
                        var changeDefaultBet = session.DefaultBet <= 0;
                        session.DefaultBet = changeDefaultBet ? response.DefaultBet : session.DefaultBet;
                        session.ExpMultiplier = response.ExpMultiplier;
                        Loader.LoadSlot();
                    });
                });
                obtainBetsHandler.AddErrorListener(
                    exception =>
                    {
                        LogUtil.D(this, "Failed user data = " + exception.Message);
                        Loom.DispatchToMainThread(() => PopupManager.CloseSystemPopup());
                    });
                obtainBetsHandler.DoRequest();
                // The slot loads only after bets arrive; on error the preloader is closed.
                return;
            }
        }

    }
}
