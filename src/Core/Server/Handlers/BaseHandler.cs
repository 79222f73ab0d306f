/*
 * Root for handlers; each subclass implements the parameterless DoRequest.
 */
namespace Core.Server.Handlers
{
	public abstract class BaseHandler
	{
		public abstract void DoRequest();
	}
}
