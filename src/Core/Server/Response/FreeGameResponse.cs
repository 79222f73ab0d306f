/*
 * Adds free-game data to a spin reply: scores, free lines and wild positions.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class FreeGameResponse: SpinResponse
	{
		public FreeGameResponse(JObject o)
			: base(o)
		{
			FgScores = new List<int>();

			// fgScores may be a single integer or an array; both become a list, so 5 gives [5] and
			// [1,2] gives [1,2], and a missing key leaves it empty.
			var childContent = o["fgScores"];
			if(childContent != null)
			{
				if (childContent.Type == JTokenType.Integer)
					FgScores.Add((int)JsonUtil.GetInt(o, "fgScores"));
				else
				{
					FgScores.AddRange(JsonUtil.JarrayToList<int>(o, "fgScores"));
				}
			}
			FreeLines = JsonUtil.JarrayToList<int>(o, "freeLines");

			WildPositions = new List<int>();
			// wildPositions follows the same single-or-array rule.
			childContent = o["wildPositions"];
			if(childContent != null)
			{
				if (childContent.Type == JTokenType.Integer)
					WildPositions.Add((int)JsonUtil.GetInt(o, "wildPositions"));
				else
				{
					WildPositions.AddRange(JsonUtil.JarrayToList<int>(o, "wildPositions"));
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
