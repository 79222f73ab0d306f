/*
 * Turns a server JSON object into wheel-of-fortune items by writing it back to text and
 * deserializing that into WheelOfFortuneItems.
 */
using Core.Data.WOF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class WheelOfFortuneResponse : BaseResponse
	{
		public WheelOfFortuneItems WheelOfFortuneItems { get; set; }
		
		public WheelOfFortuneResponse(JObject o) : base(o)
		{
			WheelOfFortuneItems = JsonConvert.DeserializeObject<WheelOfFortuneItems>(o.ToString());
		}
	}
}
