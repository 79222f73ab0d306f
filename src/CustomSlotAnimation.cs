/*
 * Base class for custom slot animations, each played as a coroutine through Play.
 */
using UnityEngine;
using System.Collections;

public abstract class CustomSlotAnimation : MonoBehaviour {
	public abstract IEnumerator Play();
}
