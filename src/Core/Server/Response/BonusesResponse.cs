/*
 * Stores the reply's version in GamePrefs under "bonusesVersion" and deserializes the "items"
 * object into BonusesItem.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class BonusesResponse: BaseResponse
	{
		public BonusesResponse(JObject o) : base(o)
		{
			Version = JsonUtil.GetInt(o, "version");
			var jBonus = JsonUtil.GetJObject(o, "items");
			BonusesItem = JsonConvert.DeserializeObject<BonusesItem>(jBonus.ToString());
		}

		public long Version
		{
			// Reads -1 when no version has been stored; the setter truncates to int.
			get { return GamePrefs.GetInt("bonusesVersion", -1); }
			set { GamePrefs.Add("bonusesVersion", (int)value); }
		}

		public BonusesItem BonusesItem
		{
			get; set;
		}
	}
}
