using System.Collections;
using System.Collections.Generic;
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using UnitySlot;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start of the program, on the splash screen: counts the launch, logs in, stores the server's
/// slot list and then loads the hall loader scene. Reconnect calls Init again after a lost
/// connection.
/// </summary>
public class PrepareApplication : BaseController
{
    private const string NEXT_SCENE = "GameHallLoader";

    private LoadingProgressBar progressBar;

    void Start()
    {
        progressBar = GetComponent<LoadingProgressBar>();
        GamePrefs.Add("launchCount", GamePrefs.GetLong("launchCount") + 1);
        var variables = JsonUtil.DeserializeFromFile<SlotVariables>("variables");
        if (variables != null)
        {
            SessionData.Instance.BundleVersion = variables.BundleVersion;
            GamePrefs.Add("buildDefVarsVersion", variables.BundleVersion);
        }
        Init();
    }

    public override void Init()
    {
        StopAllCoroutines();
        if (!SessionData.Instance.IsLoggedIn)
        {
            InitSessionToken();
        }
        StartCoroutine(WaitForLogin());
    }

    /// <summary>
    /// The bar creeps towards 90% while the login chain runs and fills when the slot list is in;
    /// the start's popups (a lost connection) close as the next scene loads.
    /// </summary>
    private IEnumerator WaitForLogin()
    {
        while (!SessionData.Instance.IsLoggedIn || SessionData.Instance.FtpUrl == null)
        {
            progressBar.SceneLoadProgress = Mathf.Min(0.9f, progressBar.SceneLoadProgress + 0.01f);
            yield return null;
        }
        yield return StartCoroutine(LoadSlotList());
        progressBar.SceneLoadProgress = 1f;
        LogUtil.D(this, "Logged in, loading " + NEXT_SCENE);
        if (PopupManager.Instance != null)
        {
            PopupManager.Close("LostConnection");
            PopupManager.Close("RuptureSession");
            PopupManager.CloseAllPopups();
        }
        SceneManager.LoadScene(NEXT_SCENE);
    }

    /// <summary>
    /// Stores the server's slot list with the download state kept from the stored one; a slot on
    /// disk from another version than the list's is to be updated. A failed request keeps the
    /// stored list.
    /// </summary>
    private IEnumerator LoadSlotList()
    {
        var done = false;
        new SlotsListHandler(new EmptyRequest(), SessionData.Instance.BundleVersion).AddOkListener(response => Loom.DispatchToMainThread(() =>
        {
            var session = SessionData.Instance;
            var stored = session.SlotList ?? new List<SlotInfo>();
            var slots = new List<SlotInfo>();
            foreach (var item in response.Slots.SlotItems)
            {
                var known = stored.Find(s => s.Id == item.Name) ?? session.DefaultSlotList.Find(s => s.Id == item.Name) ?? new SlotInfo();
                slots.Add(new SlotInfo
                {
                    Id = item.Name, Name = item.Name, Title = item.Title, MinLevel = item.Level, Version = item.Version,
                    ComingSoon = item.State == 2, NewSlot = item.State == 1, NeedSize = known.NeedSize, SlotSize = known.SlotSize,
                    IsStartDownload = known.IsStartDownload, IsFinishDownload = known.IsFinishDownload,
                    UpdateSlot = User.IsSlotDownloaded(item.Name) && GamePrefs.GetString("slotVersion_" + item.Name) != item.Version.ToString()
                });
            }
            session.SlotList = slots;
            done = true;
        })).AddErrorListener(exception => Loom.DispatchToMainThread(() => done = true)).DoRequest();
        while (!done)
        {
            yield return null;
        }
    }
}
