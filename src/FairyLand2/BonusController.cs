/*
 * Runs a leaf-picking bonus round. A frog (leafTransform) drifts back and forth along the current
 * line until the player taps a leaf, then it moves to that leaf and a bonus request goes to the
 * server. The tap only decides where the frog stops. The win or loss is read from
 * GameState.BonusGame in the request callback. A nonzero score shows the coefficient on a
 * WinLabel, adds it to InfoBoxBonus and advances currentLine; after the last line this object is
 * disabled and superbonus is enabled. A zero score or a failed request ends the bonus through
 * BreakBonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

namespace FairyLand2 {
    public class BonusController : MonoBehaviour {

        /// <summary>
        /// One row of leaves. InitLine must run before Activate, Deactivate, SelectLeaf or
        /// ShowLine, because those loop over the cached collider and animator arrays that InitLine
        /// fills.
        /// </summary>
        [Serializable]
        public class Line {
            public UILabel winLabel;
            [SerializeField]
            private GameObject lineRoot;
            [SerializeField]
            private GameObject[] leafs;
            private Collider[] leafColliders;
            private Animator[] leafAnimators;

            /// <summary>
            /// World-space height of the row root; after a win the frog is snapped to this height.
            /// </summary>
            public float Y
            {
                get
                {
                    return this.lineRoot.transform.position.y;
                }
            }

            public void InitLine() {
                leafColliders = new Collider[leafs.Length];
                leafAnimators = new Animator[leafs.Length];
                int i = 0;
                // leafColliders and leafAnimators line up with leafs by index. A leaf without one
                // of these components leaves a null slot.
                foreach (var item in leafs) {
                    leafColliders[i] = item.GetComponent<Collider>();
                    leafAnimators[i] = item.GetComponent<Animator>();
                    i++;
                }
            }

            public void Activate() {
                foreach (var item in leafColliders) {
                    item.enabled = true;
                }
            }

            public void Deactivate() {
                foreach (var item in leafColliders) {
                    item.enabled = false;
                }
            }

            /// <summary>
            /// Plays "select" on every leaf of the row, not only the one the player picked.
            /// </summary>
            public void SelectLeaf() {

                foreach (var item in leafAnimators) {
                    item.Play("select");
                }
            }

            public void ShowLine() {
                lineRoot.SetActive(true);
                foreach (var item in leafAnimators) {
                    item.Play("leaf");
                }
            }
        }

        /// <summary>
        /// Local x spacing between leaves: leaf n sits at n * leafDistance, so leaves 0 to 4 span 0
        /// to 3.4 with the default 0.85.
        /// </summary>
        [SerializeField]
        private float leafDistance = 0.85f;
        [SerializeField]
        private GameObject superbonus;
        [SerializeField]
        private Transform leafTransform;
        [SerializeField]
        private Animator frogAnimator;

        [SerializeField] private GameObject moveRightTrail;
        [SerializeField] private GameObject moveLeftTrail;

        [SerializeField]
        private InfoBoxBonus infoBoxBonus;
        /// <summary>
        /// One win label per line, indexed by currentLine.
        /// </summary>
        [SerializeField]
        private WinLabel[] lineWin;
        [SerializeField]
        private Line[] lines;
        private int currentLine;
        private Vector3 startFrogPosition;
        private Coroutine idleMove;
        /// <summary>
        /// Height gained by the jump onto the current line; LastJump adds it again to jump the same
        /// distance past the last line.
        /// </summary>
        private float deltaLineYPos;

        /// <summary>
        /// Caches leaf components and the frog's starting local position once, so that OnEnable can
        /// reset the frog each time the bonus is entered.
        /// </summary>
        void Awake()
        {
            foreach (var item in lines) {
                item.InitLine();
            }
            startFrogPosition = leafTransform.localPosition;
        }

        void OnEnable() {
            foreach (var item in lineWin) {
                item.gameObject.SetActive(false);
            }
            foreach (Line item in lines)
            {
                item.ShowLine();
            }
            // Only the first line accepts taps; BonusLineWin activates each later line in turn.
            lines[0].Activate();

            for (int i = 1; i < lines.Length; i++) {
                lines[i].Deactivate();
            }

            currentLine = 0;
            this.moveLeftTrail.SetActive(false);
            this.moveRightTrail.SetActive(false);
            leafTransform.localPosition = startFrogPosition;
            // IdleMove stores its inner Move coroutine in idleMove, which SelectLeaf stops.
            StartCoroutine(IdleMove());
            SoundManager.Instance.Stop("main:bonus:start");
            SoundManager.Instance.Play("bonus:background");
        }

        /// <summary>
        /// Stopping coroutines and pending Invoke calls keeps LastJump or BonusLineLose from firing
        /// after the bonus is hidden.
        /// </summary>
        void OnDisable() {
            StopAllCoroutines();
            CancelInvoke();
        }

        #region Handlers
        /// <summary>
        /// One public entry point per leaf index, 0 to 4, each routed into SelectLeaf.
        /// </summary>
        public void Leaf0() {
            SelectLeaf(0);
        }

        public void Leaf1() {
            SelectLeaf(1);
        }

        public void Leaf2() {
            SelectLeaf(2);
        }

        public void Leaf3() {
            SelectLeaf(3);
        }

        public void Leaf4() {
            SelectLeaf(4);
        }
        #endregion


        /// <summary>
        /// Deactivating the row first blocks further taps while the frog moves. Only the coroutine
        /// stored in idleMove is stopped here.
        /// </summary>
        private void SelectLeaf(int leafNum) {
            lines[currentLine].Deactivate();
            StopCoroutine(idleMove);
            this.moveRightTrail.SetActive(false);
            this.moveLeftTrail.SetActive(false);
            StartCoroutine(Move(leafNum));
        }


        /// <summary>
        /// Moves the frog back and forth between x = 0 and x = 4 * leafDistance at leafDistance
        /// units per second. The first target is the far end: from the start at 0 the frog heads to
        /// 3.4 with the default spacing, and from 3.4 or beyond it heads to 0.
        /// </summary>
        private IEnumerator IdleMove() {
            frogAnimator.Play("frogBonusIdle");
            float x0 = 0;
            float x5 = leafDistance * 4;
            float x = x0;
            if (leafTransform.localPosition.x < leafDistance * 4){
                x = x5;
            }
            while (true) {
                idleMove = StartCoroutine(Move(x, leafDistance));
                yield return idleMove;
                // The target flips after each completed pass.
                x = x == x0 ? x5 : x0;
            }
        }

        /// <summary>
        /// Steps the frog's local x toward xpos by at most speed * deltaTime per frame. It ends
        /// once the remaining distance fits in one step, snapping exactly onto xpos. Example: speed
        /// 3.4 and deltaTime 0.02 give 0.068 per frame, so a 0.85 gap takes about 13 frames.
        /// </summary>
        private IEnumerator Move(float xpos, float speed) {
            float trailTime = 0;
            while (true) {
                yield return new WaitForEndOfFrame();
                trailTime += Time.deltaTime;
                float maxFrameDelta = speed * Time.deltaTime;
                float posDelta = xpos - leafTransform.localPosition.x;
                float sign = Mathf.Sign(posDelta);

                // Every half second the trail on the side of travel toggles, so it blinks while
                // the frog moves.
                if (trailTime > 0.5f)
                {
                    GameObject trail = sign > 0 ? this.moveRightTrail : this.moveLeftTrail;
                    trail.SetActive(!trail.active);
                    trailTime -= 0.5f;
                }

                // posDelta / sign is the absolute remaining distance. Mathf.Sign returns 1 for
                // zero, so a frog already on target finishes on the next frame.
                if (maxFrameDelta > posDelta / sign) {
                    Vector3 pos = leafTransform.localPosition;
                    pos.x = xpos;
                    leafTransform.localPosition = pos;
                    yield break;
                }
                maxFrameDelta *= sign;
                Vector3 nextPos = leafTransform.localPosition;
                nextPos.x += maxFrameDelta;
                leafTransform.localPosition = nextPos;
            }
        }

        /// <summary>
        /// Moves to leaf leafNum at four spacings per second, four times the idle speed, so any
        /// leaf on the row is reached within a second. Then it plays the row's select animation and
        /// sends the request; the callback reads the outcome from GameState.BonusGame.
        /// </summary>
        private IEnumerator Move(int leafNum) {
            float xpos = leafDistance * leafNum;
            float speed = leafDistance * 4F;
            yield return StartCoroutine(Move(xpos, speed));
            lines[currentLine].SelectLeaf();
            Action bonusResponseHandler = () => {
				// A zero score is a loss: the frog animation and die sound play, and BonusLineLose
				// runs two seconds later.
				if (GameState.BonusGame.Score == 0) {
                    frogAnimator.Play("frogBonus");
                    SoundManager.Instance.Play("bonus:die");
					Invoke("BonusLineLose", 2);
                }
                else
                {
                    this.moveRightTrail.SetActive(false);
                    this.moveLeftTrail.SetActive(false);
					// The label is placed where the frog landed, before the frog is lifted to the
					// row's height.
					lineWin[currentLine].transform.position = leafTransform.position;
					StartCoroutine(SetWinLabel(lineWin[currentLine]));
					frogAnimator.Play("frogBonusNextLine");
					Vector3 pos = leafTransform.position;
					// For example, a row Y of 2.0 with the frog at 1.2 stores 0.8.
					deltaLineYPos = lines[currentLine].Y - pos.y;
					pos.y = lines[currentLine].Y;
					leafTransform.position = pos;
					// On the last row an extra jump follows after one second. SetWinLabel waits
					// 1.3 s in total, so this jump lands before BonusLineWin switches to the
					// superbonus.
					if (currentLine + 1 == lines.Length) {
						Invoke("LastJump", 1f);
					}
                }
            };
            // BreakBonus is the failure callback; it ends the bonus without counting out the
            // tally.
            ServerHelper.SafeBonusGameRequest(bonusResponseHandler, BreakBonus);
        }

		private void LastJump() {
			frogAnimator.Play("frogBonusNextLine");
			Vector3 pos = leafTransform.position;
			pos.y += deltaLineYPos;
			leafTransform.position = pos;
		}

		/// <summary>
		/// Adds the coefficient to the round total and shows it on the label. One second later it
		/// moves that total into the full total and advances through BonusLineWin.
		/// </summary>
		private IEnumerator SetWinLabel(WinLabel winLabel) {
			// show text after jump
			yield return new WaitForSeconds(0.3f);
			infoBoxBonus.Add((ulong)GameState.BonusGame.Coef);
			winLabel.Show(GameState.BonusGame.Coef.ToString());
			yield return new WaitForSeconds(1);
			infoBoxBonus.WinApply();
			BonusLineWin();
		}

        /// <summary>
        /// After the last line, disabling this object stops its coroutines through OnDisable, and
        /// enabling superbonus starts the next stage.
        /// </summary>
        private void BonusLineWin()
        {
			currentLine++;
            if (currentLine < lines.Length) {
				lines[currentLine].Activate();
                StartCoroutine(IdleMove());
            } else {
				gameObject.SetActive(false);
                superbonus.SetActive(true);
			}
        }

        /// <summary>
        /// Counts out the accumulated win through InfoBoxBonus, then calls BreakBonus.
        /// </summary>
        private void BonusLineLose()
        {
            StartCoroutine(infoBoxBonus.EndCoroutine(BreakBonus));
        }

        /// <summary>
        /// Shared end path for a lost line and a failed request. After BonusGameEnded, the slot
        /// controller takes over.
        /// </summary>
        private void BreakBonus()
        {
            SoundManager.Instance.Stop("bonus:background");
            StopAllCoroutines();
            CancelInvoke();
            CommonHelper.SlotController.BonusGameEnded();
        }
    }
}
