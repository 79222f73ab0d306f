namespace Core.Server
{
	/// <summary>
	/// Social networks the account can be bound to.
	/// </summary>
	public enum SocialType
	{
		Vk,
		Ok,
		MM
	}
}
