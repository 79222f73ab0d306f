/*
 * Collects a login for the player during startup from Game Center and then iCloud, and reports
 * progress to the loading bar. The Game Center result sets the login from the player's ID and
 * starts iCloud. iCloud then either requests a stored login or, on failure, is marked done. A
 * non-empty login from iCloud replaces the Game Center one. The flags and login are static, so
 * they are shared by all instances for the life of the app. Handlers are detached from the manager
 * events on destroy, when those managers exist.
 */
using System;
using UnityEngine;

public class PrepareGameCenter : MonoBehaviour {
    public PrepareApplication PrerapeApplicationController;
    public LoadingProgressBar LoadingProgressBarController;

    static bool IsInitialized              = false;
    static bool IsGameCenterInitialized    = false;
    static bool IsiCloudInitialized        = false;
    static bool StartLoadApplication       = false;

    static string login                    = String.Empty;

    void Awake() {
        PrerapeApplicationController.enabled = true;
    }

    public void Init() {

    }

	void Start () {
        // Because the flag is static, instances created after authentication has finished skip
        // looking up the controllers on the UIRoot object.
        if (!IsInitialized) {
            if (PrerapeApplicationController == null || LoadingProgressBarController == null) {
                GameObject UIRootGameObject = GameObject.FindGameObjectWithTag("UIRoot");
                if (UIRootGameObject != null) {
                    PrerapeApplicationController = UIRootGameObject.GetComponent<PrepareApplication>();
                    LoadingProgressBarController = UIRootGameObject.GetComponent<LoadingProgressBar>();
                }
            }
        }
	}

    void Update() {
        
    }

    void OnAuthFinished(ISN_Result result) {
        LogUtil.I(this, string.Format("GameCenter auth result [{0}]", result.IsSucceeded));
        
        if (result.IsSucceeded && GameCenterManager.Player != null) {
            // Strips a "G:" prefix from the player ID; an empty result keeps the previous login.
            string gcLogin = GameCenterManager.Player.Id.Replace("G:", string.Empty);
            LogUtil.I(this, string.Format("GameCenter user ID [{0}]", gcLogin));
            if (!string.IsNullOrEmpty(gcLogin)) {
                login = gcLogin;
            }
        }

        IsInitialized = true;
        // Progress rises in steps of 0.05, 0.1 and 0.15, following the order: authentication,
        // iCloud init, iCloud data.
        LoadingProgressBarController.SceneLoadProgress = 0.05f;
        iCloudManager.Instance.init();
        IsGameCenterInitialized = true;
    }

    void OnCloudInitAction(ISN_Result result) {
        LogUtil.I(this, string.Format("iCloud auth result [{0}]", result.IsSucceeded));
        
        if (result.IsSucceeded) {
            // On success, the iCloud flag is set only later, when the requested data arrives.
            iCloudManager.Instance.requestDataForKey("iCloudUserLogin");
        } else {
            IsiCloudInitialized = true;
        }

        LoadingProgressBarController.SceneLoadProgress = 0.1f;
    }

    void OnCloudDataReceivedAction(iCloudData data) {
        LogUtil.I(this, string.Format ("Load data from iCloud key: [{0}], value: [{1}]", data.key, data.stringValue));

        if (!data.IsEmpty && !string.IsNullOrEmpty(data.stringValue)) {
            login = data.stringValue;
        }

        LoadingProgressBarController.SceneLoadProgress = 0.15f;
        IsiCloudInitialized = true;
    }

    void OnDestroy() {
        if (iCloudManager.HasInstance) {
            iCloudManager.OnCloudInitAction -= OnCloudInitAction;
            iCloudManager.OnCloudDataReceivedAction -= OnCloudDataReceivedAction;
        }

        if (GameCenterManager.IsInitialized) {
            GameCenterManager.OnAuthFinished -= OnAuthFinished;
        }
    }
}
