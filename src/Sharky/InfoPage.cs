/*
 * Fills each configured label with payout text from RewardInfo, and recomputes it on Start, on
 * later enables and on bet or line changes.
 */
using System;
using UnityEngine;

namespace Sharky
{
	public class InfoPage : MonoBehaviour
	{
		[Serializable]
		public class Info
		{
			public UILabel Label;
			public int Index;
			public int Coef;
			public bool dependLineCount;
		}

		[SerializeField]
		private Info[] infoList;
		private RewardInfo rewardInfo;

		#region Events
		private void OnEnable()
		{
			// The first OnEnable comes before Start and only creates rewardInfo; Start then fills
			// the labels.
			if(rewardInfo == null)
			{
				rewardInfo = new RewardInfo();
				return;
			}
			
			Set();
		}
		#endregion

		#region MonoBehaviour implementation
		private void Start()
        {
            Set();
        }
		#endregion

		#region StickMessages - Some methods will be activate
		private void BetMessage(int i)
        {
            Set();
        }

        private void MaxBetMessage(int i)
        {
            Set();
        }

        private void LinesMessage(int i)
        {
            Set();
        }

		#endregion

		#region Private methods

		private void Set()
		{
			int level = 1;
			int lines = UnitySlot.GameState.CurrentGame.Lines;

			foreach (Info info in infoList)
			{
				// Example: Coef 5 with dependLineCount and 10 lines passes 50; level is fixed at
				// 1.
				info.Label.text = rewardInfo.GetInfoLabel(info.Index, info.Coef * level * (info.dependLineCount ? lines : 1));
			}
		}
		#endregion
	}
}
