using System;
using UnityEngine;

namespace UnitySlot
{
	public class DoorGame : MonoBehaviour
	{
		public event Action<double>	EventWin	= delegate {};
		public event Action			EventFail	= delegate {};
		public event Action			EventError	= delegate {};

		public void Select()
		{
			ServerHelper.DoorBonusGameRequest(RequestHandler, RequestHandler);
		}

		private void RequestHandler()
		{
			// A failed request sets IsError and comes here too, so it raises neither win nor fail.
			if(GameState.CurrentGame.IsError)
			{
				EventError();

				return;
			}

			// Any positive Score is a win, and zero or less is a loss. The win event passes Coef,
			// not Score.
			if(GameState.BonusGame.Score > 0)
			{
				// win
				EventWin(GameState.BonusGame.Coef);
			}
			else
			{
				// lose
				EventFail();
			}
		}
	}
}
