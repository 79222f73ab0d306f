/*
 * Reads the reply's "uuid" string into Uuid, keeping the base fields and Origin as well.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
    public class SessionTokenResponse: BaseResponse
    {
	    public SessionTokenResponse(JObject o)
		    : base(o)
	    {
		    Uuid = JsonUtil.GetString(o, "uuid");
	    }

	    public string Uuid
	    {
		    get; set;
	    }
    }
}
