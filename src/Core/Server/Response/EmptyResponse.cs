/*
 * A reply with no fields of its own; only the base Origin is set.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class EmptyResponse: BaseResponse
	{
		public EmptyResponse(JObject o)
			: base(o)
		{
		}
	}
}
