/*
 * Base for a card view that holds a card and whether it is shown face up.
 */
using UnityEngine;

public abstract class AbstractCardController : MonoBehaviour
{
	public abstract UnitySlot.CardDescriptor card { get; set; }
	public abstract bool openCard { get; set; }

	public abstract void ResetState();
}
