using System.Collections;
using Core.Server;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start of the program, on the splash screen: counts the launch, logs in and, once logged
/// in, loads the hall loader scene. Reconnect calls Init again after a lost connection.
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
    /// The bar creeps towards 90% while the login chain runs and fills when it is done; the
    /// start's popups (a lost connection) close as the next scene loads, as before a slot loads.
    /// </summary>
    private IEnumerator WaitForLogin()
    {
        while (!SessionData.Instance.IsLoggedIn)
        {
            progressBar.SceneLoadProgress = Mathf.Min(0.9f, progressBar.SceneLoadProgress + 0.01f);
            yield return null;
        }
        progressBar.SceneLoadProgress = 1f;
        LogUtil.D(this, "Logged in, loading " + NEXT_SCENE);
        if (PopupManager.Instance != null)
        {
            PopupManager.CloseAllPopups();
        }
        SceneManager.LoadScene(NEXT_SCENE);
    }
}
