/*
 * Feeds the seconds since enabling into the sprite material's _DTime property each frame.
 */
using UnityEngine;

public class TimeShaderHelper : MonoBehaviour
{
	[SerializeField] SpriteRenderer renderer;
	float time;
	void OnEnable()
	{
		time = 0;
	}

	void Update()
	{
		time += Time.deltaTime;
		renderer.material.SetFloat("_DTime", time);
	}
}
