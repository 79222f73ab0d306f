/*
 * Common base of server replies: holds user balance, experience, level, status and points for
 * subclasses to fill, plus a compact copy of the raw JSON.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	[Serializable]
	public abstract class BaseResponse
	{
		protected BaseResponse()
		{
		}

		public BaseResponse(JObject o)
		{
			// Origin drops CR, LF and every space, including spaces inside values: {"a": "b c"}
			// becomes {"a":"bc"}; a null object gives "empty".
			if (o != null)
				Origin = o.ToString().Replace("\r", string.Empty).Replace("\n", string.Empty).Replace(" ", string.Empty);
			else
				Origin = "empty";
		}

		public long Balance
		{
			get;
			set;
		}

		public long Exp
		{
			get;
			set;
		}

		public long MinExperience
		{
			get;
			set;
		}

		public long MaxExperience
		{
			get;
			set;
		}

		public long Level
		{
			get;
			set;
		}

		public StatusType Status
		{
			get;
			set;
		}

		public long Points
		{
			get;
			set;
		}

		public string Origin
		{
			get;
			private set;
		}
	}
}
