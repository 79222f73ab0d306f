/*
 * Alternates two objects every blinkTime seconds, keeping one active while the other is hidden;
 * Play starts from defaultEnableFirst and Stop holds that state.
 */
using UnityEngine;

namespace UnitySlot
{
	public class GameObjectsBlinker : MonoBehaviour
	{
		[SerializeField]
		private float blinkTime = 0.5f;
		[SerializeField]
		private GameObject blinkShow;
		[SerializeField]
		private GameObject blinkHide;
		[SerializeField]
		private bool defaultEnableFirst = true;

		private float timer;

		private bool nowEnableFlag = true;

		void Start()
		{
			Play();
		}

		void Update()
		{
			// A timer of zero marks the blinker as stopped, which is what Stop sets.
			if(timer != 0f && Time.time - timer >= blinkTime)
			{
				timer = Time.time;
				Show(!nowEnableFlag);
			}
		}

		public void Stop()
		{
			Show(defaultEnableFirst);
			timer = 0f;
		}

		public void Play()
		{
			Show(defaultEnableFirst);
			timer = Time.time;
		}

		private void Show(bool enableFirst)
		{
			nowEnableFlag = enableFirst;
			if (blinkShow != null)
				blinkShow.SetActive(nowEnableFlag);
			if (blinkHide != null)
				blinkHide.SetActive(!nowEnableFlag);
		}
	}
}
