using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class FriendsForGiftResponse: BaseResponse
	{
		public FriendsForGiftResponse(JObject o)
			: base(o)
		{
			// The whole response object is deserialized into the friends list type.
			FriendsForGiftItemsList = JsonConvert.DeserializeObject<FriendsForGiftItemsList>(o.ToString());
		}

		public FriendsForGiftItemsList FriendsForGiftItemsList
		{
			get; set;
		}
	}
}
