/*
 * Keeps the scatter label showing two amounts scaled by the current line count, and refreshes it
 * on enable, on start and from both message handlers.
 */
using UnityEngine;

namespace SecretElixir
{
	public class InfoPage : MonoBehaviour
	{
		[SerializeField]
		private UILabel scatter;

		private void OnEnable()
		{
			Set ();
		}

		private void Start()
		{
			Set ();
		}

		private void MaxBetMessage()
		{
			Set ();
		}

		private void LinesMessage(int i)
		{
			Set ();
		}

		private void Set()
		{
			int lines = UnitySlot.GameState.CurrentGame.Lines;
			// With 10 lines the label reads 250 on the first row and 50 on the second.
			scatter.text = (25 * lines).ToString () + "\n" + (5 * lines).ToString ();
		}
	}
}
