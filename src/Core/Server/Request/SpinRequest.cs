/*
 * A slot request for the "spin" action that sends the base class's lines and bet.
 */
namespace Core.Server.Request
{
	public sealed class SpinRequest : SlotRequest
	{
		public SpinRequest() 
			: base("spin")
		{
		}
	}
}
