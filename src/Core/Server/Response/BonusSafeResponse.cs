/*
 * Parses a bonus-round reply: round values at the top level, optional next-level data, and an
 * optional user block that updates the base level, experience, balance and status fields. Each
 * nested block is read only when present, so absent ones leave their properties at defaults.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class BonusSafeResponse: BaseResponse
	{
		public BonusSafeResponse(JObject o) : base(o)
		{
			StartDoor = (int)JsonUtil.GetInt(o, "startDoor");
			Coef = (int)JsonUtil.GetInt(o, "coef");
			Score = JsonUtil.GetDouble(o, "scores");
			Lives = (int)JsonUtil.GetInt(o, "life");
			Item = (int)JsonUtil.GetInt(o, "item");
			Dice = (int)JsonUtil.GetInt(o, "dice");
			Symbol = (int)JsonUtil.GetInt(o, "symbol");
			// nextLvData supplies the bets list and the next-level bonus; NextSlot is set only
			// when "nextSlot" returns a non-null string.
			if (JsonUtil.GetJObject(o, "nextLvData") != null)
			{
				var jNextLvData = JsonUtil.GetJObject(o, "nextLvData");
				Bets = JsonUtil.JarrayToList<int>(jNextLvData, "bets");
				NextLvBonus = (int) JsonUtil.GetInt(jNextLvData, "nextLvBonus");
				if (JsonUtil.GetString(jNextLvData, "nextSlot") != null)
				{
					NextSlot = JsonUtil.GetString(jNextLvData, "nextSlot");
				}
			}
			if (JsonUtil.GetJObject(o, "user") != null)
			{
				var jUser = JsonUtil.GetJObject(o, "user");
				Level = JsonUtil.GetInt(jUser, "level");
				// Experience fields are read from user.expData only when that object exists.
				if (JsonUtil.GetJObject(jUser, "expData") != null)
				{
					var jExpData = JsonUtil.GetJObject(jUser, "expData");
					Exp = JsonUtil.GetInt(jExpData, "exp");
					MinExperience = JsonUtil.GetInt(jExpData, "curLvExp");
					MaxExperience = JsonUtil.GetInt(jExpData, "nexLvExp");
				}
				Balance = JsonUtil.GetLong(jUser, "balance");
				var jStatusData = JsonUtil.GetJObject(jUser, "statusData");
				// Status and points change only when user.statusData is present.
				if (jStatusData != null)
				{
					Status = StatusTypeExt.GetStatusType(JsonUtil.GetInt(jStatusData, "status"));
					// Status points arrive as a float and are truncated, so 12.9 becomes 12.
					Points = (long)JsonUtil.GetFloat(jStatusData, "points");
				}
			}
		}

		public List<int> Bets
		{
			get;
			set;
		}

		public int NextLvBonus
		{
			get;
			set;
		}

		public String NextSlot
		{
			get;
			set;
		}

		public double Score
		{
			get;
			set;
		}

		public int Coef
		{
			get;
			set;
		}

		public int Lives
		{
			get;
			set;
		}

		public int StartDoor
		{
			get;
			set;
		}

		public int Item
		{
			get;
			set;
		}

		public int Dice
		{
			get;
			set;
		}

		public int Symbol
		{
			get;
			set;
		}
	}
}
