/*
 * Sends the safe bonus request and turns its result into one of three events: an error, a win
 * carrying the bonus coefficient, or a fail when the bonus score is zero or less.
 */
using System;
using ServerClientCommon;
using UnityEngine;

namespace UnitySlot
{
    public class SafeGame: MonoBehaviour  
    {
        /// <summary>
        /// Empty default handlers let the events be raised without a null check.
        /// </summary>
        public event Action<double> EventWin = score => { };

        public event Action EventFail = () => { };
        
        public event Action EventError = () => { };

        public void Select()
        {
            ServerHelper.SafeBonusGameRequest(RequestHandler, null);
        }

        private void RequestHandler()
        {
            if (GameState.CurrentGame.IsError)
            {
                EventError();
                return;
            }
            if (GameState.BonusGame.Score > 0)
            {
                EventWin((double)GameState.BonusGame.Coef);
            }
            else
            {
                EventFail();
            }
        }
    }
}
