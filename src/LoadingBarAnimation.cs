/*
 * Each frame moves the attached progress bar by 0.4 per second. While growing, it also adds
 * experience of five times the user level every frame.
 */
using UnityEngine;
using UnitySlot;

public class LoadingBarAnimation : MonoBehaviour
{
	private UIProgressBar _progressBar;
	private bool _growing; 

	void Start()
	{	
		_progressBar = gameObject.GetComponent<UIProgressBar>();
		_progressBar.value = 0;
		_growing = true;
	}
	
	void Update()
	{
		var delta = Time.deltaTime * 0.4f;
		if (_growing) {
			User.AddExperiens(5L * User.Level);
			_progressBar.value += delta;
		} else {
			_progressBar.value -= delta;
		}
	}
	
}
