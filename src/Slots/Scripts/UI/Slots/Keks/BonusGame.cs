/*
 * Runs a two-stage pick bonus: the player opens ovens one at a time, and once every oven is open
 * the scene switches to a second stage where one of two bushes is picked. Each press disables the
 * colliders and asks the server for a step, and the reply starts a coroutine that animates the
 * result; BonusIsOver from the base class decides whether the pick loses. A prize is shown as a
 * coefficient that counts down to zero, each unit adding Bet × Lines to the info bar's win. A
 * losing oven, any bush pick, or the second callback given to RequestGameStep ends the bonus
 * through BonusGameEnded; otherwise SetupForWaiting re-arms input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Slots.Scripts.UI;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Keks
{
    public class BonusGame : BonusGameBase
    {
        [SerializeField]
        private GameObject[] bonusStages;
        /// <summary>
        /// 0 while picking ovens and 1 after all ovens are open; it chooses both the request type
        /// and which coroutine handles the reply.
        /// </summary>
        private int currentStage;

        [SerializeField]
        private Animator cat;
        [SerializeField]
        private Animator granny;

        [SerializeField]
        private Animator grannyBottom;
        [SerializeField]
        private Transform[] grannyPositions;

        [SerializeField]
        private Animator[] ovens;
        [SerializeField]
        private Animator[] ovenStuffs;
        [SerializeField]
        private SpriteNumber[] ovenPrizes;

        private int actualMan;

        /// <summary>
        /// Records which ovens have been picked, indexed like ovens and colliders, and
        /// SetupForWaiting keeps their colliders off. When the counter reaches ovens.Length it
        /// triggers the final countdown and the switch to stage 1.
        /// </summary>
        private bool[] openedOvens;
        private int openedOvensCounter;

        /// <summary>
        /// Index of the last pressed oven, passed to OpenOven when the server replies; -1 until the
        /// first press.
        /// </summary>
        private int selectedOven = -1;

        [SerializeField]
        private Animator[] grannies2;
        [SerializeField]
        private Transform[] granny2Points;
        [SerializeField]
        private GameObject[] arrows;
        private int selectedBush = -1;
        [SerializeField]
        private SpriteNumber stage2WinPrize;

        [SerializeField]
        private Transform[] wolfPoints;
        [SerializeField]
        private Animator wolf;

        /// <summary>
        /// While nonzero, FixedUpdate keeps blinking the arrows; OpenBush sets it to 0 to stop
        /// them.
        /// </summary>
        private float blinkArrowsTimer;
        /// <summary>
        /// Both totals grow by each server step's Score; winTotal starts from the info bar's
        /// current win.
        /// </summary>
        private ulong winTotal;
        private ulong winCurrent;


        public override void Init()
        {
            // Resets all per-round state, so a new bonus starts at stage 0 with every oven closed
            // and no prizes showing.
            base.Init();
			
            bonusStages[0].SetActive(true);
            bonusStages[1].SetActive(false);

            openedOvensCounter = 0;
            // A fresh array each round, sized to the oven count, so earlier picks never carry
            // over.
            openedOvens = new bool[ovens.Length];
            for (int i = 0; i < openedOvens.Length; ++i)
            {
                openedOvens[i] = false;
            }

            for (int i = 0; i < ovens.Length; ++i)
            {
                ovens[i].GetComponent<Renderer>().enabled = true;
            }

            for (int i = 0; i < ovenPrizes.Length; ++i)
            {
                ovenPrizes[i].gameObject.SetActive(false);
            }

            selectedOven = -1;

            currentStage = 0;
            winTotal = CommonHelper.SlotMenuInfoBar.Win;
            winCurrent = 0;
            SetGrannyPos(0);

            selectedBush = -1;
            SetGranny2Pos(0);
            // Stage 2 starts with the Wet granny visible; the Dry one only appears after a bush is
            // picked.
            grannies2[(int)Bush.Wet].gameObject.SetActive(true);
            grannies2[(int)Bush.Dry].gameObject.SetActive(false);
            arrows[0].SetActive(false);
            arrows[1].SetActive(false);
            // Time.time only needs to be nonzero here to start the blinking in FixedUpdate.
            blinkArrowsTimer = Time.time;

            stage2WinPrize.gameObject.SetActive(false);

            wolf.gameObject.SetActive(false);
            wolf.SetInteger("state", 1);

            // Picks random idle animations and enables one collider per unopened oven, which at
            // this point is every oven.
            SetupForWaiting();
        }

        private System.Collections.IEnumerator OpenOven(int selOven)
        {
            // The cat is reset and the granny is moved to the chosen oven before the opening
            // animation plays.
            cat.SetInteger("state", 0);
            SetGrannyPos(selOven);
            yield return new WaitForSeconds(0.1f);

            GrannyPlayAni(3);
            yield return new WaitForSeconds(0.7f);

            SoundManager.Instance.Play("bonus:open");
            // BonusIsOver from the base class decides the outcome; a loss sets oven state 1 and a
            // win sets state 2.
            bool lose = BonusIsOver(false);
            ovens[selOven].SetInteger("state", lose ? 1 : 2);
            if (lose)
            {
                ovenStuffs[selOven].SetInteger("state", 1);
                yield return new WaitForSeconds(1.5f);
                // Hiding the oven's renderer leaves only its prize and contents visible.
                ovens[selOven].GetComponent<Renderer>().enabled = false;
                yield return new WaitForSeconds(1.0f);

                SoundManager.Instance.Play("bonus:win");

                ovenPrizes[selOven].gameObject.SetActive(true);
                // The coefficient shown is the current one read from GameState.BonusGame, not a
                // running sum.
                ovenPrizes[selOven].Value = (ulong)GameState.BonusGame.Coef;
                // Counts down every visible prize, not only this one, because a losing pick ends
                // the bonus. Each tick adds Bet × Lines to the info bar win: with coefficient 3,
                // bet 2 and 10 lines, three ticks add 20 each, 60 in total.
                for (int i = 0; i < ovenPrizes.Length; ++i)
                {
                    ulong coef = ovenPrizes[i].Value;
                    if (ovenPrizes[i].gameObject.activeSelf && coef > 0)
                    {
                        // The tick time keeps the whole countdown near a fixed length: coefficient
                        // 5 gives 1.7 / 5 = 0.34 s per tick (1.7 s in total), and coefficient 2
                        // gives 0.35 s per tick (0.7 s in total).
                        float time = (coef > 3 ? 1.7f : 0.7f) / coef;
                        while (ovenPrizes[i].Value > 0)
                        {
                            ovenPrizes[i].Value--;
                            SoundManager.Instance.Play("move:num:bns");
                            CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
                            yield return new WaitForSeconds(time);
                        }
                        yield return new WaitForSeconds(0.3f);
                    }
                }
                GrannyPlayAni(1);
                yield return new WaitForSeconds(2.5f);
                CommonHelper.SlotController.BonusGameEnded();
            }
            else
            {
                // Random.Range with int bounds excludes 7, so ordinary picks show contents 2 to 6
                // and the pick that opens the last oven always shows 7. OnPressedOven has already
                // raised the counter, so it includes this oven.
                int stuffIndex = (openedOvensCounter == ovens.Length) ? 7 : UnityEngine.Random.Range(2, 7);
                ovenStuffs[selOven].SetInteger("state", stuffIndex);
                yield return new WaitForSeconds(2.0f);

                SoundManager.Instance.Play("bonus:win");

                ovenPrizes[selOven].gameObject.SetActive(true);
                ovenPrizes[selOven].Value = (ulong)GameState.BonusGame.Coef;
                yield return new WaitForSeconds(0.5f);
                GrannyPlayAni(2);
                yield return new WaitForSeconds(2.5f);

                // After the last oven, all collected prizes count down here before SetupForWaiting
                // moves to stage 1; after earlier picks the prizes stay on display.
                if (openedOvensCounter == ovens.Length)
                {
                    for (int i = 0; i < ovenPrizes.Length; ++i)
                    {
                        ulong coef = ovenPrizes[i].Value;
                        if (ovenPrizes[i].gameObject.activeSelf && coef > 0)
                        {
                            float time = (coef > 3 ? 1.7f : 0.7f) / coef;
                            while (ovenPrizes[i].Value > 0)
                            {
                                ovenPrizes[i].Value--;
                                SoundManager.Instance.Play("move:num:bns");
                                CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
                                yield return new WaitForSeconds(time);
                            }
                            yield return new WaitForSeconds(0.3f);
                        }
                    }
                    yield return new WaitForSeconds(1.0f);
                }
		
                // This call also performs the stage switch once all ovens are open.
                SetupForWaiting();
            }
        }

        private System.Collections.IEnumerator OpenBush(int selBush)
        {
            // Swaps to the Dry granny and moves her to the picked bush, then stops the blinking by
            // zeroing the timer and hides both arrows.
            grannies2[(int)Bush.Wet].gameObject.SetActive(false);
            grannies2[(int)Bush.Dry].gameObject.SetActive(true);
            SetGranny2Pos(selBush);
            blinkArrowsTimer = 0;
            arrows[0].SetActive(false);
            arrows[1].SetActive(false);
            // Here the result only chooses between two animations; both outcomes go on to the
            // prize countdown and end the bonus.
            bool win = !BonusIsOver(true);
            grannies2[(int)Bush.Dry].SetInteger("state", win ? 2 : 1);
            if (win)
            {
                yield return new WaitForSeconds(3f);

                SoundManager.Instance.Play("bonus:stage2:win");
            }
            else
            {
                SoundManager.Instance.Play("bonus:stage2:lose");

                yield return new WaitForSeconds(1.5f);
                // On a loss the wolf is parented to the bush's point and climbs 3.21 units at 1.8
                // units per second (about 1.8 s). It then sinks to 1.2 below its start at 2.8 per
                // second while drifting left, and is hidden.
                wolf.gameObject.SetActive(true);
                wolf.transform.parent = wolfPoints[selBush];
                wolf.transform.localPosition = Vector3.zero;

                wolf.SetInteger("state", 1);
                yield return new WaitForSeconds(0.2f);
                var downToY = wolf.transform.localPosition.y - 1.2f;
                var flyToY = wolf.transform.localPosition.y + 3.21f ;
                while (wolf.transform.localPosition.y < flyToY)
                {
                    wolf.transform.Translate(0, 1.8f * Time.deltaTime, 0);
                    yield return null;
                }
                while (wolf.transform.localPosition.y > downToY)
                {
                    wolf.transform.Translate(-0.2f*Time.deltaTime, -2.8f * Time.deltaTime, 0);
                    yield return null;
                }
                wolf.gameObject.SetActive(false);
            }

            stage2WinPrize.gameObject.SetActive(true);
            stage2WinPrize.Value = (ulong)GameState.BonusGame.Coef;
            yield return new WaitForSeconds(1.0f);
            // The countdown lasts about 1 s in total, since each of the coef ticks waits 1/coef s;
            // a coefficient of 4 ticks every 0.25 s. When the value is 0 the loop never runs, so
            // the division is not reached.
            ulong coef = stage2WinPrize.Value;
            while (stage2WinPrize.Value > 0)
            {
                stage2WinPrize.Value--;
                SoundManager.Instance.Play("move:num:bns");
                CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
                yield return new WaitForSeconds(1.0f/coef);
            }
            yield return new WaitForSeconds(1.0f);
            CommonHelper.SlotController.BonusGameEnded();
        }

        /// <summary>
        /// Adds the step score to both totals, then animates the pick remembered at press time for
        /// the current stage.
        /// </summary>
        private void OnServerRequestResponse(BonusGameState bonusGameState)
        {
            winTotal += (ulong)bonusGameState.Score;
            winCurrent += (ulong)bonusGameState.Score;

            if (currentStage == 0)
            {
                StartCoroutine(OpenOven(selectedOven));
            }
            else
            {
                StartCoroutine(OpenBush(selectedBush));
            }
        }

        private void SendRequestToServer()
        {
            // Stage 0 sends the safe request and stage 1 the door request; in both, the second
            // callback ends the bonus.
            if (currentStage == 0)
            {
                RequestGameStep(ServerHelper.SafeBonusGameRequest,
                    OnServerRequestResponse,
                    () =>
                    {
                        CommonHelper.SlotController.BonusGameEnded();
                    });
            }
            else
            {
                RequestGameStep(ServerHelper.DoorBonusGameRequest,
                    OnServerRequestResponse,
                    () =>
                    {
                        CommonHelper.SlotController.BonusGameEnded();
                    });
            }
        }
		
        /// <summary>
        /// Colliders stay off until SetupForWaiting re-enables them, so only one pick can be in
        /// flight at a time. The oven is marked opened before the request, so the counter already
        /// includes it when OpenOven checks for the last oven.
        /// </summary>
        private void OnPressedOven(int oven)
        {
            SetEnableColliders(false);
            selectedOven = oven;
            if (currentStage == 0)
            {
                openedOvensCounter++;
                openedOvens[selectedOven] = true;
            }

            SendRequestToServer();
        }
        private void OnPressedBush(int bush)
        {
            SetEnableColliders(false);
            selectedBush = bush;
            SendRequestToServer();
        }

        /// <summary>
        /// Parameterless entry points for each clickable object; each maps to a zero-based index.
        /// </summary>
        private void OnPressedBush1()
        {
            OnPressedBush(0);
        }

        private void OnPressedBush2()
        {
            OnPressedBush(1);
        }

        private void OnPressedOven1()
        {
            OnPressedOven(0);
        }

        private void OnPressedOven2()
        {
            OnPressedOven(1);
        }

        private void OnPressedOven3()									
        {
            OnPressedOven(2);
        }

        private void OnPressedOven4()									
        {
            OnPressedOven(3);
        }

        private void OnPressedOven5()
        {
            OnPressedOven(4);
        }

        private void SetupForWaiting()
        {
            // Int Random.Range excludes the upper bound, so the cat state is 1 to 3 and the granny
            // animation 4 to 6.
            cat.SetInteger("state", UnityEngine.Random.Range(1, 4));
            GrannyPlayAni(UnityEngine.Random.Range(4, 7));

            // This check runs after the last oven's countdown in OpenOven, and setting the stage
            // to 1 makes it fail from then on, so the switch happens once.
            if (currentStage == 0 && openedOvensCounter == ovens.Length)
            {
                currentStage = 1;
                bonusStages[0].SetActive(false);
                bonusStages[1].SetActive(true);
                SoundManager.Instance.Play("bonus:tostage2");
            }
		
            if (currentStage == 0)
            {
                // Collider i belongs to oven i, so opened ovens stay unclickable. Checking both
                // bounds means unequal array lengths never index past either array.
                for (int i = 0; i < colliders.Length && i < openedOvens.Length; ++i)
                {
                    colliders[i].enabled = !openedOvens[i];
                }
            }
            else
            {
                // In stage 1 every collider is enabled, including those the oven stage turned off.
                SetEnableColliders(true);
            }
        }

        private void SetGrannyPos(int index)
        {
            // Reparents the granny to the chosen marker and zeroes her local offset, so she sits
            // exactly on it.
            granny.transform.parent = grannyPositions[index];
            granny.transform.localPosition = Vector3.zero;
        }

        private void GrannyPlayAni(int ani)
        {
            granny.SetInteger("state", ani);
            // The bottom part follows only animations 1 and 3; every other value, including the
            // random idles 4 to 6, puts it in state 0.
            int bottomState = 0;
            if (ani == 1)
            {
                bottomState = 1;
            }
            if (ani == 3)
            {
                bottomState = 3;
            }
            grannyBottom.SetInteger("state", bottomState);
        }

        private void SetGranny2Pos(int index)
        {
            // Only the Dry granny moves; the Wet one stays where the scene placed it.
            grannies2[(int)Bush.Dry].transform.parent = granny2Points[index];
            grannies2[(int)Bush.Dry].transform.localPosition = Vector3.zero;
        }

        private void FixedUpdate()
        {
            // While the timer is nonzero it is overwritten with the current time each step, so
            // index flips between 0 and 1 every half second: at 3.4 s, (int)6.8 = 6 gives arrow 0,
            // and at 3.6 s, 7 gives arrow 1.
            if ( blinkArrowsTimer != 0 )
            {
                blinkArrowsTimer = Time.time;
	            int index = ((int)(blinkArrowsTimer * 2)) % 2;
	            arrows[index].SetActive(true);
	            arrows[1 - index].SetActive(false);
            }
        }
    }
}
