using UnityEngine;

namespace UnitySlot
{
    /// <summary>
    /// The slot scene's bonus game for the slots without their own: a pick (Pick, from the picks'
    /// buttons) goes to the server through the SafeGame or DoorGame beside it; each coefficient
    /// won shows in the info box. A safe pick that opens the door game hands over to doorGame;
    /// when the server ends the game (or fails) the coefficients are paid into the win field and
    /// the reels come back.
    /// </summary>
    public class PickBonusGame : BonusGameBase
    {
        public InfoBoxBonus infoBox;
        public BonusGameBase doorGame;

        private SafeGame safe;
        private DoorGame door;

        void Awake()
        {
            safe = GetComponent<SafeGame>();
            door = GetComponent<DoorGame>();
            if (safe != null)
            {
                safe.EventWin += Won;
                safe.EventFail += Next;
                safe.EventError += End;
            }
            else
            {
                door.EventWin += Won;
                door.EventFail += Next;
                door.EventError += End;
            }
        }

        public override void Init()
        {
            SetEnableColliders(true);
        }

        public void Pick()
        {
            SetEnableColliders(false);
            if (safe != null)
            {
                safe.Select();
            }
            else
            {
                door.Select();
            }
        }

        private void Won(double coef)
        {
            infoBox.Add((ulong)coef);
            infoBox.WinApply();
            Next();
        }

        private void Next()
        {
            if (safe != null && GameState.BonusGame.StartDoorGame)
            {
                gameObject.SetActive(false);
                doorGame.gameObject.SetActive(true);
                doorGame.Init();
            }
            else if (BonusIsOver(door != null))
            {
                End();
            }
            else
            {
                SetEnableColliders(true);
            }
        }

        private void End()
        {
            StartCoroutine(infoBox.EndCoroutine(CommonHelper.SlotController.BonusGameEnded));
        }
    }
}
