/*
 * Coordinates the super bonus round. A line pick is stored and passed to the parent DoorGame as a
 * server request. The win or fail answer is then broadcast, with the stored line ID, to the lines,
 * the sounds and any other listeners, while an error returns to the main game. Enabling the object
 * clears the pending flag and raises EventReset, so the lines and the character start over.
 */
using System;
using UnityEngine;

namespace Island
{
	//======================================================================
	public class SuperBonusGame : MonoBehaviour
	{
		//======================================================================
		public event Action<int>			EventLevelChange			= delegate {};

		//======================================================================
		public event Action<int, bool>		EventLineSelected			= delegate {};
		/// <summary>
		/// Each event starts with an empty handler, so raising it with no subscribers does nothing
		/// instead of throwing.
		/// </summary>
		public event Action					EventReset					= delegate {};
		public event Action<BonusGameLine>	EventMoveCharacterToSelectedLine = delegate {};

		//======================================================================
		private UnitySlot.DoorGame	DoorGame;

		//======================================================================
		private bool				Waiting;
		/// <summary>
		/// The line picked by the pending request, sent back in EventLineSelected once the answer
		/// arrives.
		/// </summary>
		private int					SelectedLineID;

		//======================================================================
		private BonusGameSwitcher	BonusGameSwitcher;
		public void MoveCharacterToSelectedLine(BonusGameLine line)
		{
			EventMoveCharacterToSelectedLine.Invoke(line);
		}

		//======================================================================
		public void LineSelected(int id)
		{
			// Drops further picks while a request is pending. Win and fail clear the flag, and so
			// does the round shown again after an error or a lost connection left it.
			if(Waiting)
				return;

			Waiting			= true;
			SelectedLineID	= id;

			DoorGame.Select();
		}

		//======================================================================
		public void CompleteGame()
		{
			// Called by the character animator after its last win or fail animation.
			BonusGameSwitcher.BackToMainGame();
		}
		//======================================================================
		private void Awake()
		{
			BonusGameSwitcher = GetComponentInParent<BonusGameSwitcher>();

			DoorGame	= GetComponentInParent<UnitySlot.DoorGame>();

			// Both DoorGame and BonusGameSwitcher must be found on a parent, or Awake fails.
			DoorGame.EventWin	+= OnWin;
			DoorGame.EventFail	+= OnFail;
			DoorGame.EventError	+= OnError;
		}

		//======================================================================
		private void OnEnable()
		{
			Waiting	= false;
			EventReset();
		}

		//======================================================================
		private void OnDestroy()
		{
			DoorGame.EventWin	-= OnWin;
			DoorGame.EventFail	-= OnFail;
			DoorGame.EventError	-= OnError;
		}

		//======================================================================
		private void OnWin(double score)
		{
			Waiting	= false;

			// The score passed by DoorGame is not used; listeners receive only the line and the
			// outcome.
			EventLineSelected(SelectedLineID, true);
		}

		//======================================================================
		private void OnFail()
		{
			Waiting	= false;

			EventLineSelected(SelectedLineID, false);
		}

		//======================================================================
		private void OnError()
		{
			// An error leaves the bonus at once without raising EventLineSelected, so no line
			// plays a result.
			BonusGameSwitcher.BackToMainGame();
		}
	}
}
