using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Response
{
	/// <summary>
	/// One spin: the 15 reel symbols (cell = reel * 3 + row), the winning lines with their signed
	/// lengths and scores, the scatter and wild results, the super games it starts, the next level's
	/// data and the player's updated profile.
	/// </summary>
	public class SpinResponse: BaseResponse
	{
		/// <summary>
		/// The keyword of the super game entry that starts free spins.
		/// </summary>
		public const string FreeSpinsKeyword = "freeSpins";

		public class PreDesignedBonusItem
		{
			public List<int> MidSymbols { get; set; }

			public int NewPosition { get; set; }

			public List<double> Score { get; set; }
		}

		public SpinResponse(JObject o) : base(o)
		{
			Symbols = JsonUtil.JarrayToList<int>(o, "symbols");
			WinLines = JsonUtil.JarrayToList<int>(o, "winLines");
			WinLinesLength = JsonUtil.JarrayToList<int>(o, "winLinesLength");
			Scores = JsonUtil.JarrayToList<double>(o, "scores");
			ScatterScore = JsonUtil.GetDouble(o, "scatterScore");
			// A missing wild bonus reads as -1, "not sent".
			WildBonus = (int)JsonUtil.GetInt(o, "wildBonus", -1);
			CardForDouble = (int)JsonUtil.GetInt(o, "cardForDouble");
			LastFreeSpin = (int)JsonUtil.GetInt(o, "lastFreeSpin");
			PreDesignedBonusData = new List<PreDesignedBonusItem>();
			var jPreDesigned = JsonUtil.GetJArray(o, "preDesignedBonusData");
			if (jPreDesigned != null)
			{
				foreach (JObject jStep in jPreDesigned)
				{
					PreDesignedBonusData.Add(new PreDesignedBonusItem
					{
						MidSymbols = JsonUtil.JarrayToList<int>(jStep, "midSymbols"),
						NewPosition = (int)JsonUtil.GetInt(jStep, "newPosition"),
						Score = JsonUtil.JarrayToList<double>(jStep, "score")
					});
				}
			}
			// As with the double, parsing writes the super games the spin starts straight into the
			// shared game state; the free spins it starts are the scatter game.
			var superGames = new List<BonusGameData>();
			BonusGameData scatterGame = null;
			var jSuperGames = JsonUtil.GetJArray(o, "superGames");
			if (jSuperGames != null)
			{
				foreach (JObject jGame in jSuperGames)
				{
					var game = new BonusGameData { Keyword = JsonUtil.GetString(jGame, "keyword"), Symbol = (int)JsonUtil.GetInt(jGame, "symbol") };
					if (game.Keyword == FreeSpinsKeyword)
						scatterGame = game;
					else
						superGames.Add(game);
				}
			}
			GameState.CurrentGame.CurrentSuperGames = superGames;
			GameState.FreeGame.CurrentScatterGame = scatterGame;
			var jNextLvData = JsonUtil.GetJObject(o, "nextLvData");
			if (jNextLvData != null)
			{
				Bets = JsonUtil.JarrayToList<int>(jNextLvData, "bets");
				NextLvBonus = (int)JsonUtil.GetInt(jNextLvData, "nextLvBonus");
				NextSlot = JsonUtil.GetString(jNextLvData, "nextSlot");
			}
			var jUser = JsonUtil.GetJObject(o, "user");
			if (jUser != null)
			{
				Level = JsonUtil.GetInt(jUser, "level");
				var jExpData = JsonUtil.GetJObject(jUser, "expData");
				if (jExpData != null)
				{
					Exp = JsonUtil.GetInt(jExpData, "exp");
					MinExperience = JsonUtil.GetInt(jExpData, "curLvExp");
					MaxExperience = JsonUtil.GetInt(jExpData, "nexLvExp");
				}
				Balance = JsonUtil.GetLong(jUser, "balance");
				var jStatusData = JsonUtil.GetJObject(jUser, "statusData");
				if (jStatusData != null)
				{
					Status = StatusTypeExt.GetStatusType(JsonUtil.GetInt(jStatusData, "status"));
					Points = (long)JsonUtil.GetFloat(jStatusData, "points");
				}
			}
		}

		public List<int> Symbols { get; set; }

		public List<int> WinLines { get; set; }

		public List<int> WinLinesLength { get; set; }

		public List<double> Scores { get; set; }

		public double ScatterScore { get; set; }

		public int WildBonus { get; set; }

		public int CardForDouble { get; set; }

		public int LastFreeSpin { get; set; }

		public List<PreDesignedBonusItem> PreDesignedBonusData { get; set; }

		public List<int> Bets { get; set; }

		public int NextLvBonus { get; set; }

		public String NextSlot { get; set; }
	}
}
