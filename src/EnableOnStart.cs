/*
 * Activates InnerRoot every time this component is enabled, not only once.
 */
using UnityEngine;

public class EnableOnStart : MonoBehaviour
{
	public GameObject	InnerRoot;

	//======================================================================
	void OnEnable ()
	{
		InnerRoot.SetActive(true);
	}
}
