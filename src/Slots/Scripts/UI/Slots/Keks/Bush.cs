namespace Slots.Scripts.UI.Slots.Keks
{
	/// <summary>
	/// The two grannies of the bush stage, by index: wet while waiting, dry at the chosen bush.
	/// </summary>
	public enum Bush
	{
		Wet,
		Dry
	}
}
