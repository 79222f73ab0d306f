/*
 * Reads the invite reward and, when it is non-zero, positive or negative, queues adding those
 * coins and refreshing the bonus coin label on the main thread.
 */
using System;
using Frankfort.Threading;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class InviteSocialFriendsResponse : BaseResponse
	{
		public InviteSocialFriendsResponse(JObject o) : base(o)
		{
			Reward = (int) JsonUtil.GetInt(o, "reward");
			if (Math.Abs(Reward) > 0)
			{
				Loom.DispatchToMainThread(() =>
				{
					UnitySlot.User.AddCoins(Reward);
					TopBar.Instance.RefreshBonusCoinLabel();
				}, false, true);
			}
		}

		public int Reward
		{
			get; set;
		}
	}
}
