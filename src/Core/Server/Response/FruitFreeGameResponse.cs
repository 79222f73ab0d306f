/*
 * Parses a fruit free-game reply: middle symbols, shift, score and lives, plus optional next-level
 * data and an optional user block feeding the base level, experience and balance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class FruitFreeGameResponse: BaseResponse
	{
		public FruitFreeGameResponse(JObject o) : base(o)
		{
			// Top-level balance is read first; a user block, when present, overwrites it with
			// user.balance.
			Balance = JsonUtil.GetLong(o, "balance");
			MidSymbols = JsonUtil.JarrayToList<int>(o, "midSymbols");
			// The "shift" value becomes NewPosition.
			NewPosition = (int)JsonUtil.GetInt(o, "shift");
			Score = JsonUtil.GetDouble(o, "scores");
			Lives = (int)JsonUtil.GetInt(o, "life");
			if (JsonUtil.GetJObject(o, "nextLvData") != null)
			{
				var jNextLvData = JsonUtil.GetJObject(o, "nextLvData");
				Bets = JsonUtil.JarrayToList<int>(jNextLvData, "bets");
				NextLvBonus = (int) JsonUtil.GetInt(jNextLvData, "nextLvBonus");
				// NextSlot stays null unless "nextSlot" returns a non-null string.
				if (JsonUtil.GetString(jNextLvData, "nextSlot") != null)
				{
					NextSlot = JsonUtil.GetString(jNextLvData, "nextSlot");
				}
			}
			if (JsonUtil.GetJObject(o, "user") != null)
			{
				var jUser = JsonUtil.GetJObject(o, "user");
				Level = JsonUtil.GetInt(jUser, "level");
				// Experience fields change only when user.expData exists.
				if (JsonUtil.GetJObject(jUser, "expData") != null)
				{
					var jExpData = JsonUtil.GetJObject(jUser, "expData");
					Exp = JsonUtil.GetInt(jExpData, "exp");
					MinExperience = JsonUtil.GetInt(jExpData, "curLvExp");
					MaxExperience = JsonUtil.GetInt(jExpData, "nexLvExp");
				}
				Balance = JsonUtil.GetLong(jUser, "balance");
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

		public List<int> MidSymbols
		{
			get; set;
		}

		public int NewPosition
		{
			get; set;
		}

		public double Score
		{
			get; set;
		}

		public int Lives
		{
			get; set;
		}
	}
}
