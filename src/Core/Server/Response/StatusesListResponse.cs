/*
 * Deserializes the whole reply into a StatusesList and stores its version in GamePrefs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class StatusesListResponse: BaseResponse
	{
		public StatusesListResponse(JObject o)
			: base(o)
		{
			Version = JsonUtil.GetInt(o, "version");
			StatusesList = JsonConvert.DeserializeObject<StatusesList>(o.ToString());
		}

		public long Version
		{
			// Stored under "statusesListVersion"; reads -1 before any store, and truncates to int
			// on save.
			get { return GamePrefs.GetInt("statusesListVersion", -1);}
			set { GamePrefs.Add("statusesListVersion", (int)value); }
		}

		public StatusesList StatusesList
		{
			get; set;
		}
	}
}
