/*
 * Fills the new-level popup with the level reached, the level bonus, the highest bet and the next
 * slot's icon, then consumes the pending bonus. Start copies the bonus into NextLevelBonus before
 * zeroing the session value, so AddBonusCoins can still add it later.
 */
using UnityEngine;
using Core.Server;
using System;

public class NewLevelController : MonoBehaviour
{
	public UILabel LevelLabel;
	public UILabel BonusLabel;
	public UILabel BetLabel;
	public UI2DSprite SlotIcon;
	public Vector3 SlotIconScale;

	private int NextLevelBonus;

	void Start()
	{
		SessionData sessionData = SessionData.Instance;
		LevelLabel.text = UnitySlot.User.Level.ToString();
		BonusLabel.text = StringUtil.FormatNumber(sessionData.NextLevelBonus);
		BetLabel.text = StringUtil.FormatNumber(GetMaxBet());
		SessionData.Instance.IsNewLevel = false;
		if (SlotIcon) {
			SlotIcon.sprite2D = GetSlotIcon();
			SlotIcon.MakePixelPerfect();
			SlotIcon.transform.localScale = SlotIconScale;
		}
		NextLevelBonus = SessionData.Instance.NextLevelBonus;
		EventTracker.ResourceFlowEvent(ResourceFlowType.Source, NextLevelBonus, "lvlbonus", "lvlbonus");
		SessionData.Instance.NextLevelBonus = 0;
	}

	public void AddBonusCoins()
	{
		TopBar.Instance.RefreshCoinsWithAnimate(UnitySlot.User.Coins, UnitySlot.User.Coins + NextLevelBonus, 0.5f);
	}

	Sprite GetSlotIcon()
	{
		UnityEngine.Object[] sprites = Resources.LoadAll(string.Format("cache/{0}", SessionData.Instance.NextSlotName), typeof(Sprite));
		// Uses the first sprite loaded from the slot's folder under Resources/cache.
		return (Sprite)sprites[0];
	}

	double GetMaxBet()
	{
		SessionData sessionData = SessionData.Instance;
		// Returns the largest bet, or 0 when there are no bets; for example, bets 100, 500 and 250
		// give 500.
		double max = 0;
		if (sessionData.Bets != null) {
			foreach (int bet in sessionData.Bets) {
				if (bet > max) {
					max = bet;
				}
			}
		}
		return max;
	}
}
