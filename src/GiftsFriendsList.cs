/// <summary>
/// Shows gift rows in an NGUI table and switches between a scroll container and a "no gifts"
/// placeholder. SetGiftItems stores the rows and reward and rebuilds the table through FillTable,
/// which clears old children, adds one FriendItemObject per entry and repositions. Update then
/// keeps the placeholder matched to whether the table has any children.
/// </summary>
public class GiftsFriendsList : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject NoGiftsObject;
	public UnityEngine.GameObject TableObject;
	public UnityEngine.GameObject FriendItemObject;
	public UIScrollView ScrollView;
	public UnityEngine.GameObject ScrollContainer;

	/// <summary>
	/// Cached in Start; until then ClearTable and RepositionTable do nothing.
	/// </summary>
	private UITable table;
	/**
     * Список элементов списка подарков
     */
	private System.Collections.Generic.List<GiftFriendItem> GiftFriendList;
	/**
     * Список подарков
     */
	private System.Collections.Generic.List<GiftUserInfo> giftItemList;

	private long reward;

	void Start() {
		table = TableObject.GetComponent<UITable>();
	}

	void Update() {
		// Checked every frame, so the view follows the table's real child count whatever changed
		// it.
		if (TableObject.transform.childCount > 0) {
			ShowScrollContainer();
		} else {
			ShowNoGiftsContainer();
		}
	}

	/// <summary>
	/// Заполнить список подарков
	/// </summary>
	private void FillTable() {
		UnityEngine.GameObject tableListItem;
		// Rebuilt on each fill; a row whose prefab has no GiftFriendItem component is added to the
		// table but not to this list.
		GiftFriendList = new System.Collections.Generic.List<GiftFriendItem>();
		ClearTable();
		// Rows are added only when the entry list is non-empty and the table has no children after
		// clearing; otherwise the placeholder is shown.
		if (giftItemList != null && giftItemList.Count > 0 && TableObject.transform.childCount == 0) { 
			ShowScrollContainer();
			foreach(GiftUserInfo giftItem in giftItemList) {
				tableListItem = NGUITools.AddChild(TableObject, FriendItemObject);
				UIDragScrollView dragScrollView = tableListItem.GetComponent<UIDragScrollView>();
				if (dragScrollView != null) {
					// Links each row to the shared scroll view so dragging a row scrolls the list.
					dragScrollView.scrollView = ScrollView;
				}
				GiftFriendItem GiftFriendElement = tableListItem.GetComponent<GiftFriendItem>();
				if (GiftFriendElement != null) {
					string displayName = giftItem.FirstName;
					GiftFriendElement.Name.text = displayName;
					GiftFriendElement.Id = giftItem.ProfileId;
					// Every row shows the same reward value, the one passed to SetGiftItems.
					GiftFriendElement.GiftSum.text = reward.ToString();
					GiftFriendElement.GiftUuid = giftItem.GiftUuid;
					GiftFriendElement.Date = giftItem.GiftDate;
					GiftFriendElement.AvatarLink = giftItem.AvatarLink;
					GiftFriendList.Add(GiftFriendElement);
				}
			}
			RepositionTable();
		} else {
			ShowNoGiftsContainer();
		}
	}

	/// <summary>
	/// Установить список подарков
	/// </summary>
	/// <param name="giftItemList"></param>
	/// <param name="reward"></param>
	public void SetGiftItems(System.Collections.Generic.List<GiftUserInfo> giftItemList, long reward) {
		this.giftItemList = giftItemList;
		this.reward = reward;
		// Runs after both fields are set, because FillTable reads them.
		FillTable();
	}

	/// <summary>
	/// Показать контейнер с отображением ленты подарков
	/// </summary>
	private void ShowScrollContainer() {
		NoGiftsObject.SetActive(false);
		ScrollContainer.SetActive(true);
	}

	/// <summary>
	/// Показать контейнер с сообщением об отсутствии подарков
	/// </summary>
	private void ShowNoGiftsContainer() {
		NoGiftsObject.SetActive(true);
		ScrollContainer.SetActive(false);
	}

	/// <summary>
	/// Производит позиционирование ячеек
	/// </summary>
	private void RepositionTable() {
		if (table != null) {
			table.Reposition();
		}
	}

	/// <summary>
	/// Очистка таблица игроков
	/// </summary>
	private void ClearTable() {
		if (table != null) {
			foreach (UnityEngine.Transform transformChildItem in table.GetChildList()) {
				NGUITools.Destroy(transformChildItem.gameObject);
			}
			RepositionTable();
		}
	}
}
