/*
 * Configures the shared JSON handler for the bind-social-info endpoint: a fixed relative path, a
 * POST request, and a BindSocialInfoResponse built from the parsed JObject.
 */
using Core.Server.Request;
using Core.Server.Response;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers
{
	public class BindSocialInfoHandler : BaseJsonHandler<BindSocialInfoRequest, BindSocialInfoResponse>
	{
		public BindSocialInfoHandler(BindSocialInfoRequest request) : base(request)
		{
		}

		const string METHOD_URL = @"/mobile/users/bind-social-info";

		public override string GetUrl()
		{
			return METHOD_URL;
		}

		public override RequestType GetRequestType()
		{
			return RequestType.Post;
		}

		protected override BindSocialInfoResponse Deserialize(JObject o)
		{
			return new BindSocialInfoResponse(o);
		}
	}
}
