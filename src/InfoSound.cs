/*
 * Empty MonoBehaviour whose enable and disable handlers do nothing.
 */
using UnityEngine;

public class InfoSound : MonoBehaviour
{

	void OnEnable ()
	{
	}

	void OnDisable ()
	{
	}
}
