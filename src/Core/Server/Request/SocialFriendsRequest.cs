/*
 * Maps a social network to its short code and Base64-encodes the token from its ASCII bytes;
 * FillRequest adds no parameters.
 */
using System;
using System.Text;

namespace Core.Server.Request
{
	public sealed class SocialFriendsRequest : BaseRequest
	{
		public string _SocialType;
		public string _SocialToken;

		public SocialFriendsRequest(SocialType socialType, string socialToken)
		{
			// Values other than Vk, Ok and MM match no case, so _SocialType is left null.
			switch (socialType)
			{
				case SocialType.Vk:
				_SocialType = "vk";
				break;
				case SocialType.Ok:
				_SocialType = "ok";
				break;
				case SocialType.MM:
				_SocialType = "mm";
				break;
			}
			_SocialToken = Convert.ToBase64String(Encoding.ASCII.GetBytes(socialToken));
		}

		public override void FillRequest (HttpRequest request)
		{
		}
	}
}
