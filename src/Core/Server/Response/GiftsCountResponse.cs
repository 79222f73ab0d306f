/*
 * Reads "value" as a count; Convert.ToInt32 throws OverflowException if it exceeds the int range.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class GiftsCountResponse: BaseResponse
	{
		public GiftsCountResponse(JObject o) : base(o)
		{
			Value = Convert.ToInt32(JsonUtil.GetInt(o, "value"));
		}

		public int Value
		{
			get; set;
		}
	}
}
