/*
 * Contract for the card animator: red or black throws that return their sprite, a reset, and a
 * random icon that is null unless overridden.
 */
using UnityEngine;

namespace UnitySlot
{
public abstract class RedBlackAnimatorBase : MonoBehaviour
{
	public abstract Sprite BlackThrow();
	public abstract Sprite RedThrow();
	public abstract void ResetState();

	public virtual Sprite GetRandomIcon()
	{
		return null;
	}
}
}
