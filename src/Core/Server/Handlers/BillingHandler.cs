/*
 * Points the shared JSON handler at the purchase endpoint: it returns the fixed relative path,
 * asks for a POST, and wraps the parsed reply object in a BillingResponse.
 */
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;

using Newtonsoft.Json.Linq;

using UnityEngine;

namespace Core.Server.Handlers
{
	public sealed class BillingHandler : BaseJsonHandler<BillingRequest, BillingResponse>
	{
		public BillingHandler(BillingRequest request)
			: base(request)
		{
		}

		const string METHOD_URL = @"/mobile/purchase/handle";

		public override string GetUrl()
		{
			return METHOD_URL;
		}

		public override RequestType GetRequestType()
		{
			return RequestType.Post;
		}

		protected override BillingResponse Deserialize(JObject o)
		{
			return new BillingResponse(o);
		}
	}
}
