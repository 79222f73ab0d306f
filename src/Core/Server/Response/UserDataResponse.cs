/*
 * Builds a user profile from a server JSON object: level and experience bounds, balance, status
 * and points, a stepped bonus with remaining time and reward, product availability flags, and
 * reference collections. The nested objects "expData", "statusData" and "accBonusData" each fill a
 * group of fields, and all parsing is skipped when the object is null.
 */
using System.Collections.Generic;
using Core.Data;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class UserDataResponse : BaseResponse
	{
		#region Properties
		public long ID { get; set; }
		public long Step { get; set; }
		public long RemainingTime { get; set; }
		public long Reward { get; set; }
		public List<string> ObtainedBonuses { get; set; }
		public bool BonusProductsUnavailable { get; set; }
		public bool NewYearProductsUnavailable { get; set; }
		public List<string> MergedReferences { get; set; }
		public Dictionary<string, string> ProfileReferences { get; set; }
		
		#endregion
		
		public UserDataResponse(JObject o) : base(o)
		{
			if (o != null)
			{
				Level = JsonUtil.GetInt(o, "level");
				// Experience and its level bounds stay unset when "expData" is absent.
				if (JsonUtil.GetJObject(o, "expData") != null)
				{
					var expObj = JsonUtil.GetJObject(o, "expData");
					Exp = JsonUtil.GetInt(expObj, "exp");
					MinExperience = JsonUtil.GetInt(expObj, "curLvExp");
					MaxExperience = JsonUtil.GetInt(expObj, "nexLvExp");
				}
				ID = JsonUtil.GetInt(o, "id");
				Balance = JsonUtil.GetLong(o, "balance");
				var statusObj = JsonUtil.GetJObject(o, "statusData");
				Status = StatusTypeExt.GetStatusType(JsonUtil.GetInt(statusObj, "status"));
				// Points arrive as a float and the cast truncates toward zero, so 12.9 becomes 12.
				Points = (long)JsonUtil.GetFloat(statusObj, "points");
				var accObj = JsonUtil.GetJObject(o, "accBonusData");
				Step = JsonUtil.GetInt(accObj, "step");
				RemainingTime = JsonUtil.GetInt(accObj, "remainingTime");
				Reward = JsonUtil.GetInt(accObj, "reward");
				
				// ObtainedBonuses stays null when the array is missing, unlike the two reference
				// collections below, which are always created empty first.
				if (JsonUtil.GetJArray(o, "obtainedBonuses") != null)
				{
					JArray bonus_array = JsonUtil.GetJArray(o, "obtainedBonuses");
					ObtainedBonuses = new List<string>();
					// Each array element is converted from its JSON token to a string.
					foreach (string item in bonus_array)
					{
						ObtainedBonuses.Add(item);
					}
				}
				BonusProductsUnavailable = JsonUtil.GetBool(o, "bonusProductsUnavailable");
				NewYearProductsUnavailable = JsonUtil.GetBool(o, "newYearProductsUnavailable");
				MergedReferences = new List<string>();
				ProfileReferences = new Dictionary<string, string>();
				if (JsonUtil.GetJArray(o, "references") != null)
				{
					var referenceArray = JsonUtil.GetJArray(o, "references");
					foreach (string referenceItem in referenceArray)
					{
						MergedReferences.Add(referenceItem);
					}
				}
				if (JsonUtil.GetJObject(o, "profileRefs") != null)
				{
					var referenceObj = JsonUtil.GetJObject(o, "profileRefs");
					foreach (var item in referenceObj)
					{
						// Each value is kept as the text its token's ToString gives.
						ProfileReferences.Add(item.Key, item.Value.ToString());
					}
				}
			}
		}
	}
}
