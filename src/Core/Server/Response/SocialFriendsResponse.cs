/*
 * Collects the text of each element of the "items" array as friend ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class SocialFriendsResponse: BaseResponse
	{
		public List<string> SocialFriendsIdList;

		public SocialFriendsResponse(JObject o) : base(o)
		{
			// Without an "items" array, SocialFriendsIdList stays null rather than empty.
			if (JsonUtil.GetJArray(o, "items") != null)
			{
				var jSocialFriends = JsonUtil.GetJArray(o, "items");
				SocialFriendsIdList = new List<string>();
				foreach (JToken t in jSocialFriends)
				{
					SocialFriendsIdList.Add(t.ToString());
				}
			}
		}
	}
}
