using System.Collections;
using Core.Server;
using UnityEngine;
using UnitySlot;

/// <summary>
/// Loads the chosen slot: the slotMenu scene, then the slot's prefab from its downloaded bundle,
/// with the progress shown on LoadSlotProgressBar; the bundle of the slot played before is
/// unloaded. It lives through the scene load and stays until Back leaves the slot.
/// </summary>
public class SlotLoader : MonoBehaviour
{
    private const string SLOT_SCENE = "slotMenu";

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        var slotId = GamePrefs.GetString("selectedSlot");
        GameState.CurrentGame.Game = slotId;
        var operation = Application.LoadLevelAsync(SLOT_SCENE);
        while (!operation.isDone)
        {
            ReportProgress(operation.progress / 2);
            yield return null;
        }
        var session = SessionData.Instance;
        if (session.Bundle != null)
        {
            session.Bundle.Unload(false);
        }
        session.Bundle = AssetBundle.LoadFromFile(AsyncHttpClient.GetSlotPath(slotId));
        ReportProgress(0.75f);
        yield return null;
        Instantiate(session.Bundle.LoadAsset<GameObject>(slotId));
        session.IsSlotMenuLoaded = true;
        ReportProgress(1f);
        LogUtil.D(this, "Slot loaded: " + slotId);
    }

    private static void ReportProgress(float progress)
    {
        foreach (LoadSlotProgressBar bar in FindObjectsOfType(typeof(LoadSlotProgressBar)))
        {
            bar.SetSlotMenuLoadProgress(progress);
        }
    }
}
