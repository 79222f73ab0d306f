/*
 * Holds a system name, such as one of the like constants, and a reward flag; FillRequest writes no
 * parameters to the HTTP request.
 */
using UnityEngine;

namespace Core.Server.Request
{
	public sealed class RewardRequest : BaseRequest
	{
		public const string LikeGP = "likeGPlus";
		public const string LikeVK = "likeVK";
		public const string LikeOK = "likeOK";
		public const string LikeMM = "likeMM";

		public bool RewardState;
		public string System;

		public RewardRequest(string system, bool rewardState)
		{
			System = system;
			RewardState = rewardState;
		}

		public override void FillRequest (HttpRequest request)
		{
		}
	}
}
