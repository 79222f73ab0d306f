/*
 * Fills cashbox reward labels: coin amounts for the user's current status, and bonus percentages
 * for each configured status. Both lists are sorted in descending order and written to labels by
 * index. All values come from the session's cashbox item list.
 */
using System.Collections.Generic;
using Core.Server;
using UnitySlot;
using UnityEngine;

[System.Serializable]
public class StatusesBonusesLabel {
    public StatusType statusType;
    public List<UILabel> bonusRow;
}

public class StatusFullContentController : MonoBehaviour {
    public List<UILabel> CoinsLabel;
    public List<StatusesBonusesLabel> StatusesBonusesLabel;

    void Start() {
        SetCoins();
        SetBonuses();
    }

    void SetCoins() {
        var coinsList = GetCoins();
        // One label is written per value, so CoinsLabel needs at least as many entries as there
        // are distinct point values.
        for (int i = 0; i < coinsList.Count; i++) {
            if (CoinsLabel[i] != null) {
                CoinsLabel[i].text = StringUtil.FormatMoney(coinsList[i], false);
            }
        }
    }

    void SetBonuses() {
        foreach (var bonuses in StatusesBonusesLabel) {
            var bonusesList = GetBonusPercentByStatus(bonuses.statusType);
            for (int i = 0; i < bonusesList.Count; i++) {
                if (bonuses.bonusRow[i] != null) {
                    // For example, a bonus of 15 becomes "15%".
                    bonuses.bonusRow[i].text = string.Format("{0}{1}", bonusesList[i], "%");
                }
            }
        }
    }

    private List<double> GetCoins(){
        var items = new List<double>();
        if (SessionData.Instance.CashboxItemsList.Count > 0) {
            foreach (var item in SessionData.Instance.CashboxItemsList) {
                // Repeated point values are skipped, so items with equal points produce a single
                // coin label.
                if (!items.Contains(item.Points) && item.Status.Equals(User.CurrentStatus)) {
                    items.Add(item.Points);
                }
            }
        }
        items.Sort(SortByValue);
        return items;
    }

    private List<double> GetBonusPercentByStatus(StatusType statusType){
        var items = new List<double>();
        if (SessionData.Instance.CashboxItemsList.Count > 0) {
            foreach (var item in SessionData.Instance.CashboxItemsList) {
                if (!items.Contains(item.Points) && statusType.Equals(item.Status)) {
                    items.Add(item.Bonus);
                }
            }
        }
        items.Sort(SortByValue);
        return items;
    }

    /// <summary>
    /// The reversed comparison sorts in descending order, for example 500, 200, 100.
    /// </summary>
    private static int SortByValue( double si1, double si2 ) {
        return si2.CompareTo( si1 );
    }
}
