/*
 * Sends a gift recipient and a token as two request parameters.
 */
using System;
using System.Text;

namespace Core.Server.Request
{
	public sealed class SendGiftForFriendRequest: BaseRequest
	{
		string recipient;
		string token;

		public SendGiftForFriendRequest(string recipient, string token)
		{
			this.recipient = recipient;
			// The token is sent Base64-encoded from its ASCII bytes, so "ab" becomes "YWI=";
			// non-ASCII characters turn into '?' before encoding.
			this.token = Convert.ToBase64String(Encoding.ASCII.GetBytes(token));
		}

		public override void FillRequest (HttpRequest request)
		{
			request.AddParam(new HttpParam("recipient", recipient));
			request.AddParam(new HttpParam("token", token));
		}
	}
}
