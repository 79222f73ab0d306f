/*
 * Collects the cashbox items that belong to the user's current status from session data. On wake,
 * it shows the six-item container when there are more than five such items, or the five-item
 * container otherwise, and destroys the other container. When no items match, neither container is
 * touched.
 */
using System.Collections.Generic;
using Core.Server;
using UnitySlot;
using UnityEngine;

public class StatusFullController : MonoBehaviour {
    public GameObject Container5Items;
    public GameObject Container6Items;
    private List<CashboxItem> CurrentStatusItemList = new List<CashboxItem>();
    private GameObject ActiveContainer;
    
    void Awake() {
        SetCurrentStatusCashboxList();
        SetActiveContainer();
    }

    private void SetActiveContainer(){
        if (CurrentStatusItemList != null && CurrentStatusItemList.Count > 0) {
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

    /// <summary>
    /// Each call appends matching items to the same list, so calling it again adds duplicates.
    /// </summary>
    public void SetCurrentStatusCashboxList() {
        if (SessionData.Instance.CashboxItemsList != null) {
            foreach (var item in SessionData.Instance.CashboxItemsList) {
                if (User.CurrentStatus.Equals(item.Status)) {
                    CurrentStatusItemList.Add(item);
                }
            }
        }
    }
}
