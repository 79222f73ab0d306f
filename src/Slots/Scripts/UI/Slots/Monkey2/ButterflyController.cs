/*
 * Picks a new random butterfly animation every 5 to 10 seconds, choosing among the moves allowed
 * from its current resting state on the left or the right.
 */
using System;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Monkey2
{
    public class ButterflyController : AniStateController
    {
        
        /// <summary>
        /// The first choice comes after 5 s; each choice then draws the next interval.
        /// </summary>
        private float timer = 0.0f;
        private float aniInterval = 5.0f;

        private enum State
        {
            Unknown = -1,

            Idle1Left = 0,
            IdleLeft,
            LeftFlyUpToDown,
            FlyLeftRight,
            Idle1Right,
            FlyRightLeft,
            IdleRight,

            Count,
        }

        void FixedUpdate()
        {
            timer += Time.deltaTime;
            if (timer < aniInterval)
                return;

            // The timer restarts even when the current state offers no move.
            timer = 0.0f;
            aniInterval = UnityEngine.Random.Range(5.0f, 10.0f);
      
            // From the left rest, values 0 to 49 play IdleLeft and come back to Idle1Left; values
            // 50 to 99 fly right and settle in Idle1Right.
            if (CurState == (int)State.Idle1Left)
            {
                int val = UnityEngine.Random.Range(0, 100);
                if (val < 50)
                {
                    SetState((int)State.IdleLeft, (int)State.Idle1Left, 0.5f);
                }
                else if (val < 35)
                {
                    SetState((int)State.LeftFlyUpToDown, (int)State.Idle1Left, 0.5f);
                }
                else
                {
                    SetState((int)State.FlyLeftRight, (int)State.Idle1Right, 0.5f);
                }
            }
            else if (CurState == (int)State.Idle1Right)
            {
                int val = UnityEngine.Random.Range(0, 100);
                // 70% of ticks play IdleRight; the other 30% fly back left to Idle1Left.
                if (val < 70)
                {
                    SetState((int)State.IdleRight, (int)State.Idle1Right, 0.5f);
                }
                else
                {
                    SetState((int)State.FlyRightLeft, (int)State.Idle1Left, 0.5f);
                }
            }
        }
    }
}
