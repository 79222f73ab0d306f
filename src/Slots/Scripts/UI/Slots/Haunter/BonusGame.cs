/*
 * Runs a two-stage bonus round. In stage 0 the player opens caps one at a time: each press
 * disables colliders and sends a safe request, and OpenCap animates the answer. Once every cap is
 * open, SetupForWaiting switches to stage 1, where one of two covers is opened through a door
 * request and OpenCover counts out the total coefficient. Each server response adds its score and
 * coefficient to running totals before the coroutines animate them. The round ends through
 * BonusGameEnded when a cap's result ends it or after the cover.
 */
using System;
using System.Collections;
using UnitySlot;
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Haunter
{
    public class BonusGame : BonusGameBase {
        [SerializeField]
        private GameObject[] bonusStages;
        /// <summary>
        /// Holds 0 for the cap stage and 1 for the cover stage; it also indexes bonusStages.
        /// </summary>
        private int currentStage;
        [SerializeField]
        private Animator[] stage1Caps;
        /// <summary>
        /// Stays -1 until the first press. In stage 1 it holds the cover index, 0 or 1.
        /// </summary>
        private int selectedCap = -1;
        [SerializeField]
        private SpriteNumber WinValue;
        [SerializeField]
        private SpriteNumber[] CapsCoeffs;
        /// <summary>
        /// Sized to stage1Caps in Init. SetupForWaiting also uses it to index colliders, so
        /// colliders must line up with the caps.
        /// </summary>
        private bool[] openedCaps;
        private int openedCapsCounter;
        [SerializeField]
        private GameObject[] dashCovers;
        [SerializeField]
        private Animator[] dashAni;
        [SerializeField]
        private GameObject[] dashBones;
        [SerializeField]
        private Animator arrowAni;
        [SerializeField]
        private Animator man;
        [SerializeField]
        private Animator manCloud;
        [SerializeField]
        private GameObject[] lightedArrows;
        [SerializeField]
        private Collider bonusOverCollider;
        private ulong winTotal;
        private ulong winCurrent;
        /// <summary>
        /// Holds the sum of Coef over all responses this round. WinValue shows it, and it is
        /// counted down one unit of Bet × Lines at a time.
        /// </summary>
        private ulong winCurrentCoef;
        /// <summary>
        /// Set when a cover is pressed; later presses go to OnPressBonusOver instead of sending a
        /// request.
        /// </summary>
        private bool coverWasOpened;
        public override void Init() {
            base.Init();
            this.coverWasOpened = false;
            this.bonusStages[0].SetActive(true);
            this.bonusStages[1].SetActive(false);
            this.openedCaps = new bool[this.stage1Caps.Length];
            for (int i = 0; i < this.openedCaps.Length; i++) {
                this.openedCaps[i] = false;
            }
            for (int i = 0; i < this.CapsCoeffs.Length; i++) {
                this.CapsCoeffs[i].gameObject.SetActive(false);
            }
            for (int j = 0; j < this.stage1Caps.Length; j++) {
                this.stage1Caps[j].SetInteger("state", 0);
            }
            this.openedCapsCounter = 0;
            this.dashCovers[0].SetActive(true);
            this.dashCovers[1].SetActive(true);
            this.dashAni[0].gameObject.SetActive(false);
            this.dashAni[1].gameObject.SetActive(false);
            this.dashBones[0].SetActive(false);
            this.dashBones[1].SetActive(false);
            this.arrowAni.enabled = true;
            this.arrowAni.gameObject.SetActive(true);
            this.manCloud.enabled = false;
            this.manCloud.gameObject.SetActive(false);
            this.lightedArrows[0].SetActive(false);
            this.lightedArrows[1].SetActive(false);
            this.bonusOverCollider.enabled = false;
            this.currentStage = 0;
            // winTotal starts from the win already on the info bar and then grows by each
            // response's Score.
            this.winTotal = CommonHelper.SlotMenuInfoBar.Win;
            this.winCurrent = 0UL;
            this.winCurrentCoef = 0UL;
            this.WinValue.Value = this.winCurrent;
            this.SetupForWaiting();
        }
        private IEnumerator OpenCap(int selCap) {
            this.man.SetInteger("state", 1);
            // The cap state is 1 when BonusIsOver(false) is true and 2 otherwise. The same check
            // later picks the sound and decides whether the coefficient is shown or counted out.
            int state = this.BonusIsOver(false) ? 1 : 2;
            this.stage1Caps[selCap].SetInteger("state", state);
            yield return new WaitForSeconds(0.5f);
            SoundManager.Instance.Play(this.BonusIsOver(false) ? "bonus:opencap:lose" : "bonus:opencap:win");
            // WinValue shows the running coefficient, not credits.
            this.WinValue.Value = this.winCurrentCoef;
            if (!this.BonusIsOver(false)) {
                this.CapsCoeffs[selCap].gameObject.SetActive(true);
                // The cap shows this step's Coef, while WinValue shows the total.
                this.CapsCoeffs[selCap].Value = (ulong)GameState.BonusGame.Coef;
            } else {
                // This waits for the whole countdown before ending the round.
                yield return StartCoroutine(DecrementCapsValue());
            }
            yield return new WaitForSeconds(1f);
            if (this.BonusIsOver(false)) {
                CommonHelper.SlotController.BonusGameEnded();
            } else {
                this.SetupForWaiting();
            }
            yield return new WaitForSeconds(1f);
            this.man.SetInteger("state", 0);
        }
        private IEnumerator DecrementCapsValue() {
            int i = 0;
            while (i < this.CapsCoeffs.Length) {
                ulong coef = this.CapsCoeffs[i].Value;
                if (this.CapsCoeffs[i].gameObject.activeSelf && coef > 0ul) {
                    // The step delay is 1.7/coef seconds when coef is above 3 and 0.7/coef
                    // otherwise. So coef 5 steps every 0.34 s and coef 2 every 0.35 s, a total of
                    // about 1.7 s or 0.7 s. Only active caps with a positive value are counted.
                    float time = (coef > 3ul ? 1.7f : 0.7f) / coef;
                    while (this.CapsCoeffs[i].Value > 0ul) {
                        WinValue.Value--;
                        CapsCoeffs[i].Value--;
                        SoundManager.Instance.Play("move:num:bns");
                        // Each unit counted out adds one stake of Bet × Lines to the info-bar win.
                        CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
                        yield return new WaitForSeconds(time);
                    }
                    yield return new WaitForSeconds(0.3f);
                }
                i++;
            }
        }
        private IEnumerator OpenCover(int selCover) {
            SoundManager.Instance.Stop("bonus:stage2:tiktak");
            // The result is read once so that the animations, sounds, collider and final wait all
            // agree.
            bool bonusIsOver = this.BonusIsOver(true);
            int state = bonusIsOver ? 1 : 2;
            this.dashCovers[selCover].SetActive(false);
            this.dashBones[selCover].SetActive(bonusIsOver);
            this.dashAni[selCover].gameObject.SetActive(!bonusIsOver);
            // As in OpenCap, state 1 marks the case where BonusIsOver is true and 2 the other
            // case; the cloud gets the same value.
            this.dashAni[selCover].SetInteger("state", state);
            this.arrowAni.gameObject.SetActive(false);
            this.lightedArrows[0].SetActive(selCover == 0);
            this.lightedArrows[1].SetActive(selCover == 1);
            this.manCloud.enabled = true;
            this.manCloud.gameObject.SetActive(true);
            this.manCloud.SetInteger("state", state);
            this.man.SetInteger("state", 1);
            yield return new WaitForSeconds(0.5f);
            this.WinValue.Value = this.winCurrentCoef;
            yield return new WaitForSeconds(1f);
            SoundManager.Instance.Play(bonusIsOver ? "bonus:stage2:lose" : "bonus:stage2:win");
            if (!bonusIsOver) {
                SoundManager.Instance.Play("bonus:stage2:winmusic");
            }
            // coef holds the total coefficient set just above. Each unit adds Bet × Lines with a
            // 3/coef s delay, so the count lasts about 3 s; coef 6 steps every 0.5 s. With coef 0
            // the loop never runs, so 3/coef is never evaluated.
            ulong coef = this.WinValue.Value;
            while (this.WinValue.Value > 0ul) {
                WinValue.Value--;
                SoundManager.Instance.Play("move:num:bns");
                CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
                yield return new WaitForSeconds(3f / coef);
            }
            this.bonusOverCollider.enabled = !bonusIsOver;
            yield return new WaitForSeconds(bonusIsOver ? 1.5f : 1.5f);
            SoundManager.Instance.Stop("bonus:stage2:winmusic");
            CommonHelper.SlotController.BonusGameEnded();
        }
        private void OnPressBonusOver() {
        }
        private void OnServerRequestResponse(BonusGameState bonusGameState) {
            // The totals grow before the stage coroutine starts, so OpenCap and OpenCover already
            // see this step's coefficient.
            this.winTotal += (ulong)bonusGameState.Score;
            this.winCurrent += (ulong)bonusGameState.Score;
            this.winCurrentCoef += (ulong)bonusGameState.Coef;
            if (this.currentStage == 0) {
                StartCoroutine(OpenCap(this.selectedCap));
                return;
            }
            StartCoroutine(this.OpenCover(this.selectedCap));
        }
        private void SendRequestToServer() {
            if (this.currentStage == 0) {
                // Stage 0 uses the safe request and stage 1 the door request. The delegate passed
                // as the third argument ends the round, and in stage 1 it also stops the tick
                // sound.
                RequestGameStep(ServerHelper.SafeBonusGameRequest, OnServerRequestResponse, delegate {
                    CommonHelper.SlotController.BonusGameEnded();
                });
                return;
            }
            RequestGameStep(ServerHelper.DoorBonusGameRequest, OnServerRequestResponse, delegate {
                SoundManager.Instance.Stop("bonus:stage2:tiktak");
                CommonHelper.SlotController.BonusGameEnded();
            });
        }
        private void OnPressedCap(int cap) {
            if (this.coverWasOpened) {
                this.OnPressBonusOver();
                return;
            }
            // The colliders stay disabled until SetupForWaiting enables them again.
            this.SetEnableColliders(false);
            this.selectedCap = cap;
            if (this.currentStage == 0) {
                // The cap is counted as opened before the server answers; SetupForWaiting relies
                // on this counter to switch stages.
                this.openedCapsCounter++;
                this.openedCaps[this.selectedCap] = true;
                this.man.SetInteger("state", 0);
            } else {
                this.coverWasOpened = true;
            }
            this.SendRequestToServer();
        }
        /// <summary>
        /// The covers reuse OnPressedCap, and currentStage decides whether the index means a cap or
        /// a cover.
        /// </summary>
        private void OnPressedLeftCover() {
            this.OnPressedCap(0);
        }
        private void OnPressedRightCover() {
            this.OnPressedCap(1);
        }
        private void OnPressedCap1() {
            this.OnPressedCap(0);
        }
        private void OnPressedCap2() {
            this.OnPressedCap(1);
        }
        private void OnPressedCap3() {
            this.OnPressedCap(2);
        }
        private void OnPressedCap4() {
            this.OnPressedCap(3);
        }
        private void OnPressedCap5() {
            this.OnPressedCap(4);
        }
        private void SetupForWaiting() {
            // Range(2, 5) with ints excludes 5, so the character takes state 2, 3 or 4.
            this.man.SetInteger("state", UnityEngine.Random.Range(2, 5));
            if (this.currentStage == 0) {
                // The switch happens after the last cap's result has been animated, for example
                // once the fifth of five caps is counted.
                if (this.openedCapsCounter == this.stage1Caps.Length) {
                    this.currentStage = 1;
                    this.bonusStages[0].SetActive(false);
                    this.bonusStages[1].SetActive(true);
                    SoundManager.Instance.Play("bonus:stage2:initmusic");
                    SoundManager.Instance.Play("bonus:stage2:tiktak");
                }
                // In stage 0 the colliders mirror openedCaps by index, so only unopened caps
                // accept presses.
                for (int i = 0; i < this.colliders.Length; i++) {
                    this.colliders[i].enabled = !this.openedCaps[i];
                }
                return;
            }
            // In stage 1 every collider is enabled.
            this.SetEnableColliders(true);
        }
    }
}
