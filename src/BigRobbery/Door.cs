using System.Collections.Generic;
using UnitySlot;
using UnityEngine;

namespace BigRobbery
{
    /// <summary>
    /// The door round that a key opens: each door opens after the server replies, showing a cash
    /// coefficient or the police; the round ends when the server leaves no life.
    /// </summary>
    public class Door : MonoBehaviour
    {
        [SerializeField] List<Animator> doors;
        [SerializeField] List<BoxCollider> doorColliders;
        [SerializeField] List<UILabel> coefs;
        [SerializeField] UILabel winScoreLabel;
        bool block;

        void OnEnable()
        {
            block = false;
            doors.ForEach(x => x.Play("Close"));
            doorColliders.ForEach(x => x.enabled = true);
            coefs.ForEach(x => x.text = string.Empty);
            winScoreLabel.text = CommonHelper.SlotMenuInfoBar.Win.ToString();
            SoundManager.Instance.Play("superbonus:background");
        }

        /// <summary>
        /// Opens the given door; further picks wait until its result has shown.
        /// </summary>
        public void Open(Animator door)
        {
            if (block)
                return;

            block = true;
            var doorIndex = doors.IndexOf(door);
            doorColliders[doorIndex].enabled = false;
            SoundManager.Instance.Play("select");
            ServerHelper.DoorBonusGameRequest(() =>
            {
                if (GameState.BonusGame.Score > 0)
                {
                    door.Play("Open");
                    coefs[doorIndex].text = GameState.BonusGame.Coef.ToString();
                    CommonHelper.SlotMenuInfoBar.Win += (ulong)GameState.BonusGame.Score;
                    winScoreLabel.text = CommonHelper.SlotMenuInfoBar.Win.ToString();
                    SoundManager.Instance.Play("reward");
                }
                else
                {
                    door.Play("Police");
                    SoundManager.Instance.Play("lose");
                }
                if (GameState.BonusGame.Lives == 0)
                    Invoke("EndGame", 2f);
                else
                    Invoke("Unblock", 1f);
            }, () =>
            {
                CancelInvoke();
                EndGame();
            });
        }

        void Unblock()
        {
            block = false;
        }

        void EndGame()
        {
            gameObject.SetActive(false);
            CommonHelper.SlotController.BonusGameEnded();
        }
    }
}
