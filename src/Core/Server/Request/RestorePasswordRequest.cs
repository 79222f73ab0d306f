/*
 * Carries a login and sends it as the single "login" parameter when the request is filled.
 */
namespace Core.Server.Request
{
	public sealed class RestorePasswordRequest : BaseRequest
	{
		private string login;

		public RestorePasswordRequest(string login)
		{
			this.login = login;
		}

		public override void FillRequest(HttpRequest request)
		{
			request.AddParam(new HttpParam("login", login));
		}
	}
}
