/*
 * Shows a purchase screen of coin packages and starts the purchase of the one the user selects.
 * Awake filters the session's cashbox items into CurrentStatusItemList and picks the five- or
 * six-slot container by item count. It then binds each slot's widgets into PreparedItemList and
 * fills each slot from the item at the same index, so the two lists must stay index-aligned.
 * Toggles mark the active slot, and GetActiveItemIndex maps it back to a CashboxItem for the
 * status label and for Buy. The buy button is disabled while a purchase starts and is re-enabled
 * by EnableCashboxBuyButtonMessage or when billing is unavailable.
 */
using Core.Server;
using Slots.Billing;
using Slots.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

public class CashboxController: MonoBehaviour {
	private GameObject ActiveContainer;
	public CashboxType cashboxType;
	public GameObject Container5Items;
	public GameObject Container6Items;
	public UILabel StatusPointLabel;
	public Collider BuyButtonCollider;

	/// <summary>
	/// UI widget bundles, one per visible slot, kept in the same order as CurrentStatusItemList.
	/// </summary>
	private List<Item> PreparedItemList = new List<Item>();
	private List<CashboxItem> CurrentStatusItemList = new List<CashboxItem>();

	/// <summary>
	/// Holds references to one slot's child widgets, found by name in SetPreparedItemList.
	/// </summary>
	public class Item
	{
		public UIToggle Toggle { get; set; }
		public UILabel Exp { get; set; }
		public UILabel StatusPercent { get; set; }
		public UILabel Coins { get; set; }
		public UILabel Total { get; set; }
		public GameObject PopularSprite { get; set; }
		public GameObject ProfitSprite { get; set; }
	}

	void Awake() {
		SpecialOfferController.IncreaseBillingShowCount();

        // The popup opens at most once per stored preference, and only for the Bonus cashbox type.
        bool isFirstNYPopupShowed = GamePrefs.GetBool("IsFirstNYPopupShowed", false);
        if (!isFirstNYPopupShowed && cashboxType.Equals(CashboxType.Bonus)) {
            GamePrefs.Add("IsFirstNYPopupShowed", true);
            PopupManager.Open("FirstOpenNewYearCashbox");
        }

        if (SessionData.Instance.CashboxItemsList != null && SessionData.Instance.CashboxItemsList.Count > 0) {
			SessionData.Instance.CashboxItemsList.Sort(delegate(CashboxItem si1, CashboxItem si2) {
				return si2.Points.CompareTo(si1.Points);
			});
		}
		
		// Order matters: the filtered list decides the container, the container must be set before
		// slots are looked up in it, and slots must exist before values are written.
		SetCurrentStatusCashboxList();
		SetActiveContainer();
		SetPreparedItemList();
		SetCashboxValues();
	}

	/* Set Methods */
	void SetActiveContainer() {
		if (CurrentStatusItemList != null && CurrentStatusItemList.Count > 0) {
			// Six or more items use the six-slot layout and one to five use the five-slot one; the
			// unused container is destroyed.
			if (CurrentStatusItemList.Count > 5) {
				ActiveContainer = Container6Items;
				Container6Items.SetActive(true);
				NGUITools.Destroy(Container5Items);
			} else {
				ActiveContainer = Container5Items;
				Container5Items.SetActive(true);
				NGUITools.Destroy(Container6Items);
			}
		} else {
			LogUtil.D(this, "CurrentStatusItemList not set");
		}
	}
	
	void SetPreparedItemList() {
		if (CurrentStatusItemList != null && CurrentStatusItemList.Count > 0) {
			for (int count = 0; count < CurrentStatusItemList.Count; count++) {
				// Slots are named Item_1, Item_2 and so on, so list index 0 maps to Item_1.
				GameObject temp = ActiveContainer.transform.Find("Item_" + (count + 1)).gameObject;
				if (temp != null) {
					Transform transform = temp.transform;
					Item item = new Item();
					item.Toggle = temp.GetComponent<UIToggle>();
					item.Exp = transform.Find("Exp").GetComponent<UILabel>();
					item.StatusPercent = transform.Find("Status percent").GetComponent<UILabel>();
					item.Coins = transform.Find("Coins").GetComponent<UILabel>();
					item.Total = transform.Find("Total").GetComponent<UILabel>();
					item.PopularSprite = transform.Find("PopularSprite").gameObject;
					item.ProfitSprite = transform.Find("ProfitSprite").gameObject;
					PreparedItemList.Add(item);
				}
			}
		} else {
			LogUtil.D(this, "CurrentStatusItemList not set");
		}
	}

	void SetCashboxValues() {
		List<CashboxItem> itemListTemp = CurrentStatusItemList;
		if (PreparedItemList != null && !PreparedItemList.Count.Equals(0)) {
			for (int count = 0; count < PreparedItemList.Count; count++) {
				CashboxItem item = itemListTemp[count];
				LogUtil.D(this, string.Format("SetCashboxValues: [{0}]", item.ToString()));

				Item uiItem = PreparedItemList[count];
				// Adds the bonus percentage on top of the points with integer division: 1000
				// points at 20% gives 1000*20/100 + 1000 = 1200, while 999 at 15% gives 14985/100
				// = 149, so 1148.
				long coins = item.Points * item.Bonus / 100 + item.Points;
				uiItem.Exp.text = StringUtil.FormatNumber(item.Points);
				uiItem.StatusPercent.text = string.Format("{0}%", item.Bonus);
				uiItem.Coins.text = StringUtil.FormatNumber(coins);
				// The price comes from the purchase catalog keyed by ProductId, so every shown
				// item needs a catalog entry.
				uiItem.Total.text = SessionData.Instance.AllPurchaseItems[item.ProductId].formattedPrice;
				uiItem.PopularSprite.SetActive(item.PopularOffer);
				uiItem.ProfitSprite.SetActive(item.BestOffer);
				uiItem.Toggle.value = item.DefaultOffer;
			}
		}
		SetStatusPointLabel();
	}

	void SetStatusPointLabel() {
		// Shows StatusPoints of the item under the selected toggle, or of the first item if no
		// toggle is on.
		StatusPointLabel.text = StringUtil.FormatNumber(CurrentStatusItemList[GetActiveItemIndex()].StatusPoints);
	}

	/* Trigger Methods */
	public void UpdateCashbox() {
		SetStatusPointLabel();
	}

	/// <summary>
	/// Returns the index of the first slot whose toggle is on, or 0 when none is.
	/// </summary>
	int GetActiveItemIndex() {
		for (int i = 0; i < PreparedItemList.Count; i++) {
			if (PreparedItemList[i].Toggle.value) {
				return i;
			}
		}
		return 0;
	}

	/* User Methods */
	public void CloseCashbox() {
		if (SpecialOfferController.IsShowLimitedOffer(false)) {
			SpecialOfferController.Instance.BroadcastMessage("ShowLimitedOfferPopup", true);
		}
	}

	public void Buy() {
		// Disabled so repeated taps cannot start several purchases; EnableCashboxBuyButtonMessage
		// turns it back on.
		BuyButtonCollider.enabled = false;
		if (SessionData.Instance.IsBillingSupported) {
			PopupManager.OpenSystemPopup();
			StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => {
				// The selection is read when the delayed action runs, not at click time.
				CashboxItem item = CurrentStatusItemList[GetActiveItemIndex()];
				LogUtil.D(this, "TRY BUY: " + item.ProductId);
				IAPManager.Instance.Buy(item.ProductId);
			}));
		} else {
			BuyButtonCollider.enabled = true;
			PhoneUtils.ShowToast("Покупки не доступный в данный момент. Попробуйте позже.");
		}
	}
	
	public void BuyBonusItem() {
		BuyButtonCollider.enabled = false;
		if (SessionData.Instance.IsBillingSupported) {
			PopupManager.OpenSystemPopup();
			StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => {
				CashboxItem item = CurrentStatusItemList[GetActiveItemIndex()];
				LogUtil.D(this, "TRY BUY: " + item.ProductId);
				// Reopens the system popup if it was closed before the delayed action ran.
				if (!PopupManager.IsPopupOpened("SystemPreloader"))
					PopupManager.OpenSystemPopup();
				
				IAPManager.Instance.Buy(item.ProductId);
			}));
		} else {
			BuyButtonCollider.enabled = true;
			PhoneUtils.ShowToast("Покупки не доступный в данный момент. Попробуйте позже.");
		}
	}

	void EnableCashboxBuyButtonMessage() {
		BuyButtonCollider.enabled = true;
	}

	/// <summary>
	/// Normal cashboxes take the items whose Status equals the user's current status, and Bonus
	/// cashboxes take every bonus item. Items are appended to the existing list without clearing
	/// it, and the list ends sorted by Points in descending order.
	/// </summary>
	public void SetCurrentStatusCashboxList() {
		if (SessionData.Instance.CashboxItemsList != null) {
			foreach (CashboxItem item in SessionData.Instance.CashboxItemsList) {
				if (cashboxType.Equals(CashboxType.Normal) && User.CurrentStatus.Equals(item.Status)) {
					CurrentStatusItemList.Add(item);
				}
			}
			CurrentStatusItemList.Sort(SortByPoints);
		}

		if (SessionData.Instance.BonusCashboxItemsList != null) {
			foreach (CashboxItem item in SessionData.Instance.BonusCashboxItemsList) {
				if (cashboxType.Equals(CashboxType.Bonus)) {
					CurrentStatusItemList.Add(item);
				}
			}
			CurrentStatusItemList.Sort(SortByPoints);
		}
	}

	/// <summary>
	/// Orders by Points descending, so for 500 and 1000 the 1000 item comes first.
	/// </summary>
	static int SortByPoints(CashboxItem si1, CashboxItem si2) {
		return si2.Points.CompareTo(si1.Points);
	}
}
