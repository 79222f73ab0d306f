/*
 * Runs the five-vault bonus round. Each OpenVault call locks input and asks the server for the
 * outcome. In the success callback it opens the door and shows keys, money or a police scene,
 * depending on GameState.BonusGame. Timed steps are chained with Invoke by method name, so
 * SetMedal, Unblock and the ending methods run one to three seconds later. OnEnable restores every
 * vault, character and flag so the round can be replayed, and a failed request cancels pending
 * invokes and ends the bonus.
 */
using System;
using System.Collections.Generic;
using UnitySlot;
using UnityEngine;

namespace BigRobbery
{
    public class Safe : MonoBehaviour
    {
        [SerializeField] UILabel winScoreLabel;
        ulong winScore;
        [SerializeField] UILabel keysNotFoundScoreLabel;
        [SerializeField] List<GameObject> medals;
        [SerializeField] List<UILabel> coefs;
        [SerializeField] List<Animator> vaultDoors;
        [SerializeField] List<GameObject> Keys;
        [SerializeField] List<GameObject> Moneys;
        [SerializeField] List<BoxCollider> vaultColliders;
        [SerializeField] List<Animator> Detectives;
        [SerializeField] List<Animator> Policemans;
        bool detective;
        /// <summary>
        /// Set while a vault is being resolved. Only Unblock clears it, so after a door-game start,
        /// a catch or the fifth vault no further vault can be picked until OnEnable.
        /// </summary>
        bool block;
        [SerializeField] Animator bandit1, bandit2;
        [SerializeField] GameObject DetectiveEnd, PolicemanEnd, keysNotFoundEnd;
        [SerializeField] Door bonus2;
        /// <summary>
        /// True until the first empty vault: the first empty vault shows a shooting, and the second
        /// ends the round with a catch.
        /// </summary>
        bool pistol = true;
        int step;

        public void OpenVault1()
        {
            OpenVault(0);
        }

        public void OpenVault2()
        {
            OpenVault(1);
        }

        public void OpenVault3()
        {
            OpenVault(2);
        }


        public void OpenVault4()
        {
            OpenVault(3);
        }

        public void OpenVault5()
        {
            OpenVault(4);
        }


        void OnEnable()
        {
            step = 0;
            winScore = 0;
            medals.ForEach(x => x.SetActive(false));
            Keys.ForEach(x => x.SetActive(false));
            Moneys.ForEach(x => x.SetActive(false));
            vaultDoors.ForEach(x => x.Play("Close"));
            Detectives.ForEach(x => x.gameObject.SetActive(false));
            Policemans.ForEach(x => x.gameObject.SetActive(false));
            vaultColliders.ForEach(x => x.enabled = true);
            block = false;
            DetectiveEnd.SetActive(false);
            PolicemanEnd.SetActive(false);
            keysNotFoundEnd.SetActive(false);
            pistol = true;
            bandit1.gameObject.SetActive(true);
            bandit2.gameObject.SetActive(true);
            bandit1.Play("PistolIdle");
            bandit2.Play("PistolIdle");
            SoundManager.Instance.Play("bonus:background");
        }

        /// <summary>
        /// Vault index for the delayed SetMedal call, kept in a field because Invoke cannot pass
        /// arguments.
        /// </summary>
        int medalNum;

        void SetMedal()
        {
            medals[medalNum].SetActive(true);
            if (GameState.BonusGame.StartDoorGame)
                SoundManager.Instance.Play("rewardKeys");
            else
                SoundManager.Instance.Play("reward");
            // The info-bar win grows one second after the door opens, while winScore was already
            // raised in OpenVault.
            CommonHelper.SlotMenuInfoBar.Win += (ulong)GameState.BonusGame.Score;
        }

        void OpenVault(int vaultIndex)
        {
            if (block)
                return;

            block = true;
            // winScore starts from the info-bar total, so the end screens show the running total
            // including this vault.
            winScore = CommonHelper.SlotMenuInfoBar.Win;
            // step counts opened vaults; at 5 the round ends through KeysNotFoundEnd instead of
            // Unblock.
            step++;
            vaultColliders[vaultIndex].enabled = false;
            SoundManager.Instance.Play("select");
            Action postFinish = () =>
            {
                vaultDoors[vaultIndex].Play("Open");
                SoundManager.Instance.Play("open");
                // Outcome order: a door-game start takes precedence over a score, and a non-zero
                // score over an empty vault.
                if (GameState.BonusGame.StartDoorGame)
                {
                    winScore += (ulong)GameState.BonusGame.Score;
                    coefs[vaultIndex].text = GameState.BonusGame.Coef.ToString();
                    Keys[vaultIndex].SetActive(true);
                    medalNum = vaultIndex;
                    Invoke("SetMedal", 1f);
                    Invoke("StartDoorGame", 2f);
                }
                else
                    if (GameState.BonusGame.Score != 0)
                {
                    winScore += (ulong)GameState.BonusGame.Score;
                    coefs[vaultIndex].text = GameState.BonusGame.Coef.ToString();
                    Moneys[vaultIndex].SetActive(true);
                    medalNum = vaultIndex;
                    Invoke("SetMedal", 1f);

                    if (step < 5)
                        Invoke("Unblock", 1f);
                    else
                        Invoke("KeysNotFoundEnd", 2f);
                }
                else if (pistol)
                {
                    pistol = false;
                    // Vaults 0 to 3 make bandit1 shoot; vault 4 makes bandit2 shoot.
                    if (vaultIndex < 4)
                    {
                        bandit1.Play("Shoot");
                        bandit2.Play("Idle");
                    }
                    else
                    {
                        bandit2.Play("Shoot");
                        bandit1.Play("Idle");
                    }
                    // An even random pick: above 0.5 a detective is shown down and detective is
                    // set, otherwise a policeman.
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        Detectives[vaultIndex].gameObject.SetActive(true);
                        Detectives[vaultIndex].Play("dead");
                        detective = true;
                    }
                    else
                    {
                        Policemans[vaultIndex].gameObject.SetActive(true);
                        Policemans[vaultIndex].Play("dead");
                        detective = false;
                    }
                    if (step < 5)
                        Invoke("Unblock", 1f);
                    else
                        Invoke("KeysNotFoundEnd", 2f);
                }
                else
                {
                    PlayLoseSound();
                    // The catcher is the other type: a policeman if a detective was shot, and the
                    // reverse, each ending after three seconds.
                    if (detective)
                    {
                        Policemans[vaultIndex].gameObject.SetActive(true);
                        Policemans[vaultIndex].Play("catch");
                        Invoke("PolicemanCatch", 3f);
                    }
                    else
                    {
                        Detectives[vaultIndex].gameObject.SetActive(true);
                        Detectives[vaultIndex].Play("catch");
                        Invoke("DetectiveCatch", 3f);
                    }
                }
            };

            // postFinish runs on success; the second callback cancels every pending Invoke,
            // including SetMedal and Unblock, before ending the bonus.
            ServerHelper.SafeBonusGameRequest(postFinish, () =>
            {
                CancelInvoke();
                EndGame();
            });

        }

        void Unblock()
        {
            block = false;
        }

        void DetectiveCatch()
        {
            winScoreLabel.text = winScore.ToString();
            medals.ForEach(x => x.SetActive(false));
            bandit1.gameObject.SetActive(false);
            bandit2.gameObject.SetActive(false);
            DetectiveEnd.SetActive(true);
        }

        void PolicemanCatch()
        {
            winScoreLabel.text = winScore.ToString();
            medals.ForEach(x => x.SetActive(false));
            bandit1.gameObject.SetActive(false);
            bandit2.gameObject.SetActive(false);
            PolicemanEnd.SetActive(true);
        }

        void KeysNotFoundEnd()
        {
            keysNotFoundScoreLabel.text = winScore.ToString();
            medals.ForEach(x => x.SetActive(false));
            bandit1.gameObject.SetActive(false);
            bandit2.gameObject.SetActive(false);
            keysNotFoundEnd.SetActive(true);
        }

        public void EndingGame()
        {
            EndGame();
        }

        /// <summary>
        /// Hands the round over to the door bonus by deactivating this object and activating
        /// bonus2.
        /// </summary>
        void StartDoorGame()
        {
            gameObject.SetActive(false);
            bonus2.gameObject.SetActive(true);
        }

        void EndGame()
        {
            // Reports the end of the bonus to the slot controller; EndingGame exposes this
            // publicly.
            CommonHelper.SlotController.BonusGameEnded();
        }

        public void PlayLoseSound()
        {
            SoundManager.Instance.Play("lose");
        }


    }
}
