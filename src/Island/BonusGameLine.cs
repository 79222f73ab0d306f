using UnityEngine;

namespace Island
{
	//======================================================================
	/// <summary>
	/// A line of a bonus round that the character can be moved to.
	/// </summary>
	public class BonusGameLine : MonoBehaviour
	{
	}
}
