using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class FreeGameResponse: SpinResponse
	{
		public FreeGameResponse(JObject o)
			: base(o)
		{
			var jResultSpin = JsonUtil.GetJObject(o, "spinData");
			// The lists start empty, so a missing key gives an empty list rather than null.
			FgScores = new List<int>();

			var childContent = o["fgScores"];
			// "fgScores" may arrive as a single integer or as an array; either way it ends up as a
			// list.
			if(childContent != null)
			{
				if (childContent.Type == JTokenType.Integer)
					FgScores.Add((int)JsonUtil.GetInt(o, "fgScores"));
				else
				{
					var freeScoresTemp = new List<int>();
					freeScoresTemp = JsonUtil.JarrayToList<int>(o, "fgScores");
					FgScores.AddRange(freeScoresTemp);
				}
			}
			FreeLines = JsonUtil.JarrayToList<int>(o, "freeLines");

			WildPositions = new List<int>();
			// "wildPositions" may likewise be one integer or an array.
			childContent = o["wildPositions"];
			if(childContent != null)
			{
				if (childContent.Type == JTokenType.Integer)
					WildPositions.Add((int)JsonUtil.GetInt(o, "wildPositions"));
				else
				{
					var wildsTemp = new List<int>();
					wildsTemp = JsonUtil.JarrayToList<int>(o, "wildPositions");
					WildPositions.AddRange(wildsTemp);
				}
			}
		}

		public List<int> WildPositions
		{
			get;
			set;
		}

		public List<int> FgScores
		{
			get; set;
		}

		public List<int> FreeLines
		{
			get; set;
		}
	}
}
