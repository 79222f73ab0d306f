/*
 * Keeps a popup layer: prefabs named under Prefabs/Popup in Resources become children of this
 * object, tracked by name in a static dictionary and re-layered by widget depth after each open.
 * Static entry points forward to the manager set in Awake, so that object must exist first. A
 * static history remembers opened names. Closing a popup destroys it and then opens a previous
 * one, taken from SessionData.PreviousPopup or the end of the history. Open and Reopen also
 * broadcast an autoplay stop.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Server;
using UnityEngine;
using UnitySlot;

public class PopupManager : MonoBehaviour
{
	/// <summary>
	/// Depths above 199 are cut in steps of 100 to at most 199, then 100 per layer is added. For
	/// example, depth 350 becomes 150, and at layer 2 it becomes 350.
	/// </summary>
	private const int MAX_DEPTH_LEVEL = 199;
    private const int DEPTH_STEP = 100;
	
	/// <summary>
	/// Source label set through SetPopupSource, which OpenPopup components broadcast. It is cleared
	/// at the end of each OpenPopup call, so it applies to one open only.
	/// </summary>
	private string PopupSource;

	/// <summary>
	/// The object that popups are parented to. It is set in Awake and restored in Update when null.
	/// </summary>
	public static GameObject Instance { get; set; }

	// Data
    private static IDictionary<string, GameObject> OpenedPopup = new Dictionary<string, GameObject>();
    /// <summary>
    /// Names in opening order, with no duplicates and without SystemPreloader or
    /// FirstOpenNewYearCashbox. Being static, it survives CloseAllPopups.
    /// </summary>
    private static List<string> PreviousPopupList = new List<string>();
	private static PopupManager manager;
	private static string openedPopupName;

	void Awake()
	{
		Instance = gameObject;
		manager = Instance.GetComponent<PopupManager>();

		// Reset popup showed flag
		SessionData.Instance.IsPopupShowed = false;
	}

	/// <summary>
	/// Open and reOpen popup
	/// </summary>
	/// <param name="popupName">Popup name</param>
	public static void Reopen(string popupName)
	{	
		// Closing first forces a fresh instance even if the popup is already open. That close may
		// itself open a different popup from the history.
		if (!string.IsNullOrEmpty(popupName))
		{
			manager.ClosePopup(popupName);
			manager.DisableAutoPlay();
			manager.OpenPopup(popupName);
		}
	}

	/// <summary>
	/// Open popup
	/// </summary>
	/// <param name="popupName">Popup name</param>
	public static void Open(string popupName)
	{	
		if (!string.IsNullOrEmpty(popupName))
		{
			manager.OpenPopup(popupName);
			manager.DisableAutoPlay();
		}
	}

	/// <summary>
	/// Open system popup
	/// </summary>
	public static void OpenSystemPopup()
	{	
		manager.OpenPopup("SystemPreloader");
	}

	/// <summary>
	/// Close system popup
	/// </summary>
	public static void CloseSystemPopup()
	{	
		manager.ClosePopup("SystemPreloader");
	}

	/// <summary>
	/// Clear previous history and close current popup
	/// </summary>
	/// <param name="popupName">Popup name</param>
	public static void Close(string popupName)
	{
		if (!string.IsNullOrEmpty(popupName))
		{
			manager.ClosePopup(popupName);
		}
	}

	public static void CloseAllPopups()
	{	
		LogUtil.D(manager, "CloseAllPopups start...");
		// Passes repeat until the layer has no child left. The history list is not cleared here.
		while (Instance.transform.childCount != 0)
		{
			foreach (Transform child in Instance.transform)
			{
				NGUITools.Destroy(child.gameObject);
				LogUtil.D(manager, ("PopupHide: " + child.name));
			}
		}

		openedPopupName = string.Empty;
		OpenedPopup.Clear();
		SessionData.Instance.IsPopupShowed = false;
		LogUtil.D(manager, "CloseAllPopups start...ok");
	}

	// Open popup and add in queue
	public void OpenPopup(string popupName)
	{
		// A name that is already open is only logged; no second instance is made.
		if (!OpenedPopup.ContainsKey(popupName))
		{
			GameObject popup = GetPopup(popupName);
			if (popup != null)
			{	
				
				//Analytics check
				LogEvent(popupName);

				openedPopupName = popupName;
				GameObject instance = NGUITools.AddChild(gameObject, popup);

				//Dictionary set node in last element
				if (!PreviousPopupList.Contains(popupName) && popupName != "SystemPreloader" && popupName != "FirstOpenNewYearCashbox")
				{
					PreviousPopupList.Add(popupName);
				}

				OpenedPopup.Add(popupName, instance);

				// Check Depth
				SetAllPopupsDepth();

				// Show flag
				SessionData.Instance.IsPopupShowed = true;

				LogUtil.D(this, "PopupShow " + popupName);

			}
			else
			{
				LogUtil.D(string.Format("Error[Popup with name [{0}] does not exist]", popupName));
			}
		}
		else
		{
			LogUtil.D(string.Format("Popup with name [{0}] already opened", popupName));
		}

		PopupSource = null;
	}

	/// <summary>
	/// Gives each non-null popup a layer index 0, 1, 2 in the dictionary's enumeration order.
	/// SystemPreloader and FirstOpenNewYearCashbox instead get Count + 1, above every index: for
	/// example 4 when three popups are open.
	/// </summary>
	private void SetAllPopupsDepth()
	{
		int topDepth = 0;

		foreach (KeyValuePair<string, GameObject> pair in OpenedPopup)
		{
			var popup = pair.Value;
			string key = pair.Key;
			int depthStep = topDepth;

			if (key == "SystemPreloader" || key == "FirstOpenNewYearCashbox")
			{
				depthStep = (OpenedPopup.Count + 1);
			}
			
			if (popup != null)
			{
				UIWidget widget = popup.GetComponent<UIWidget>();
				if(widget != null)
				{
					SetDepth(widget, depthStep);
				}

				SetChildDepth(popup, depthStep);

				topDepth++;
			}
		}
	}

	/// <summary>
	/// Walks every descendant recursively and gives each widget the same layer as its popup.
	/// </summary>
	private void SetChildDepth(GameObject parent, int multiplier)
	{
		foreach (Transform child in parent.transform)
		{
			UIWidget widget = child.GetComponent<UIWidget>();
			if (widget != null)
			{
				SetDepth(widget, multiplier);
			}

			if (child.childCount > 0)
			{
				SetChildDepth(child.gameObject, multiplier);
			}
		}
	}

	private void SetDepth(UIWidget popupObject, int multiplier)
	{
		int startDepth = GetStartDepth(popupObject.depth);
		int finishDepth = GetFinishDepth(startDepth, multiplier);

		popupObject.depth = finishDepth;
	}

	/// <summary>
	/// Values up to 199 pass unchanged. A widget already shifted to a higher layer comes back into
	/// 100 to 199, for example 250 to 150, so re-layering does not stack offsets.
	/// </summary>
	private int GetStartDepth(int startDepth)
	{
		if (startDepth > MAX_DEPTH_LEVEL)
		{
			for(; startDepth > MAX_DEPTH_LEVEL; startDepth -= DEPTH_STEP)
				;
		}

		return startDepth;
	}

	private int GetFinishDepth(int startDepth, int multiplier)
	{
		return startDepth + (DEPTH_STEP * multiplier);
	}

	public void SetPopupSource(string source)
	{	
		this.PopupSource = source;
	}

	public static string GetOpenedPopupName()
	{
		return openedPopupName;
	}

	// Close popup
	public void ClosePopup(string popupName)
	{	
		PreviousPopupList.Remove(popupName);

		if (OpenedPopup.ContainsKey(popupName))
		{
			NGUITools.Destroy(OpenedPopup[popupName]);
			LogUtil.D("PopupHide: " + popupName);
			OpenedPopup.Remove(popupName);
			openedPopupName = string.Empty;

			// Reset popup showed flag
			SessionData.Instance.IsPopupShowed = false;

			User.ClearNewLevelState();
            User.ClearNewStatusState();

			Resources.UnloadUnusedAssets();
		}

		OpenPreviousPopup(popupName);
	}

	// check if popup with such name exist
	public static bool IsPopupOpened(string popupName)
	{
		return OpenedPopup.ContainsKey(popupName);
	}

	public static bool IsOpenedPopupExist()
	{	
		if (OpenedPopup == null)
		{
			return false;
		}
		else
		{
			return OpenedPopup.Count > 0 ? true : false;
		}
	}

	public static void RemovePopupFromPreviousList(string popupName)
	{
		PreviousPopupList.Remove(popupName);
	}

	public static void ClearPreviousList()
	{
		PreviousPopupList.Clear();
	}

	/// <summary>
	/// Prefers SessionData.PreviousPopup, dropping it from the history, and otherwise takes the
	/// last history name. It skips the name just closed. For example, with history A, B, closing B
	/// leaves A as last, and OpenPopup(A) only logs if A is still open.
	/// </summary>
	private void OpenPreviousPopup(string popupName)
	{	
		string prpopupName = SessionData.Instance.PreviousPopup;

		if (PreviousPopupList.Count > 0 && prpopupName != null && PreviousPopupList.Contains(prpopupName))
		{
			PreviousPopupList.Remove(prpopupName);
		}

		if (PreviousPopupList.Count > 0 && prpopupName == null)
		{
			prpopupName = PreviousPopupList.Last();
		}

		if (prpopupName != null && prpopupName != popupName)
		{	
			SessionData.Instance.IsPopupShowed = true;
			OpenPopup(prpopupName);
			SessionData.Instance.PreviousPopup = null;
		}
	}

	// Get popup prefab from resources
	private GameObject GetPopup(string popupName)
	{
		// Returns null when the prefab is not found or loading throws; a throw is logged together
		// with the open popups.
		GameObject popup = null;

		try
		{	
			LogUtil.D(string.Format("GetPopup[Popup with name [{0}] ]", popupName));

			string popupPath = string.Format("Prefabs/Popup/{0}", popupName);
			popup = Resources.Load(popupPath) as GameObject;
		}
		catch
		{
			LogUtil.E(this, string.Format("Error load prefab of popup [{0}], current opened popup [{1}]", popupName, StringUtil.Dic2Str(OpenedPopup)));
		}

		return popup;
	}

	void Update()
	{
	    if (Instance == null)
	    {
	        Instance = gameObject;
	    }

	    if (manager == null)
	    {
	        manager = Instance.GetComponent<PopupManager>();
	    }
	}

	private void LogEvent(string popupName)
	{	
		// The first opening of either status popup is remembered in GamePrefs.
		if (popupName.Equals("StatusShortInfo") || popupName.Equals("StatusFullInfo"))
		{	
			if (!GamePrefs.GetBool("isOpenStatusesPopup", false))
			{
				GamePrefs.Add("isOpenStatusesPopup", true);
			}
			
		} 

		
		// Without an explicit source, the scene decides: from_gamehall in the game hall, otherwise
		// from_slotmenu.
		if (PopupSource == null)
		{
			PopupSource = "from_gamehall";
			if (!SessionData.Instance.IsGameHall)
			{
				PopupSource = "from_slotmenu";
			}
		}

		switch (popupName)
		{
			case "Cashbox":
			{	
				EventTracker.CheckoutOpen(PopupSource, "CHECKOUT_OPEN");
				break;
			}
			case "SpecialOffer":
			{
				EventTracker.CheckoutOpen(PopupSource, "SO_OPEN");
				break;
			}
			case "GooglePlusRate":
			{
				EventTracker.SimpleAction("GPLUS_POPUP_OPEN");
				break;
			}
			case "RateUs":
			{
				EventTracker.SimpleAction("RATE_POPUP_OPEN");
				break;
			}
			case "FPOCashbox":
			{
				EventTracker.CheckoutOpen(null, "FP_CHECKOUT_OPEN");
				break;
			}
			case "Friends":
			{
				EventTracker.AmplitudeWithoutParam("FRIENDS_TAP");
				break;
			}
			case "Gifts":
			{
				EventTracker.AmplitudeWithoutParam("GIFTS_TAP");
				break;
			}
		}
	}

	// Disable autoplay on slot machine
	private void DisableAutoPlay()
	{
		// Autoplay exists only in the slotMenu scene. The message reaches every child of the game
		// container.
		if(Application.loadedLevelName == "slotMenu")
			{
				GameObject gameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
				if (gameContainer != null)
				{
					gameContainer.BroadcastMessage("DisableAutoplayMessage");
				}
		}
	}
}
