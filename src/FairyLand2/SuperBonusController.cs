/*
 * Runs a second bonus stage: a pick between two sides, repeated for up to ten rounds. Between
 * picks the two lights blink through a repeated Invoke. A pick stops the blinking, lights the
 * chosen side, disables both colliders and calls DoorBonusGameRequest. On a nonzero score the
 * chosen side shows frogSprite, the coefficient is added to InfoBoxBonus and the next round starts
 * a second later. A zero score shows crocSprite and ends the stage. Every ending, a failed request
 * included, goes through BreakBonus.
 */
using System.Collections;
using UnitySlot;
using UnityEngine;

namespace FairyLand2 {
    public class SuperBonusController : MonoBehaviour {
        [SerializeField]
        private Collider rightCollider;
        [SerializeField]
        private Collider leftCollider;
        [SerializeField]
        private SpriteRenderer rightRenderer;
        [SerializeField]
        private SpriteRenderer leftRenderer;
        [SerializeField]
        private Sprite eyesSprite;
        [SerializeField]
        private Sprite frogSprite;
        [SerializeField]
        private Sprite crocSprite;
        [SerializeField]
        private GameObject rightLight;
        [SerializeField]
        private GameObject rightLightRay;
        [SerializeField]
        private GameObject leftLight;
        [SerializeField]
        private GameObject leftLightRay;
        [SerializeField]
        private InfoBoxBonus infoBoxBonus;
        [SerializeField]
        private UILabel winLabel;
        [SerializeField]
        private GameObject winObject;
        [SerializeField]
        private GameObject findFrog;
        [SerializeField]
        private GameObject win;
        [SerializeField]
        private GameObject lose;
        /// <summary>
        /// Number of picks made since enable; the tenth winning pick ends the stage instead of
        /// starting another round.
        /// </summary>
        private int round;


        void OnEnable() {
            Reset();
            round = 0;
            SoundManager.Instance.Play("superbonus:background");
        }

        /// <summary>
        /// Restores the pick state: both colliders on, both sides showing eyesSprite, lights, rays
        /// and result panels off, and the blink cycle restarted.
        /// </summary>
        private void Reset() {
            rightCollider.enabled = true;
            leftCollider.enabled = true;
            rightRenderer.sprite = eyesSprite;
            leftRenderer.sprite = eyesSprite;
            rightLightRay.SetActive(false);
            leftLightRay.SetActive(false);
            rightLight.SetActive(false);
            leftLight.SetActive(false);
            winObject.SetActive(false);
            win.SetActive(false);
            lose.SetActive(false);
            findFrog.SetActive(true);
            Invoke("Blink", 0.7f);
        }

        /// <summary>
        /// The left light takes the opposite of the right light's new state, so the two alternate
        /// every 0.7 s.
        /// </summary>
        private void Blink() {
            rightLight.SetActive(!rightLight.activeSelf);
            leftLight.SetActive(!rightLight.activeSelf);
            Invoke("Blink", 0.7f);
        }

        public void SelectRight() {
            CancelInvoke("Blink");
            rightLight.SetActive(true);
            leftLight.SetActive(false);
            Select();
        }

        public void SelectLeft() {
            CancelInvoke("Blink");
            rightLight.SetActive(false);
            leftLight.SetActive(true);
            Select();
        }

        /// <summary>
        /// The callback reads the chosen side back from rightLight.activeSelf, so the lights must
        /// be set before this runs, as SelectRight and SelectLeft do. The second callback runs when
        /// the request fails.
        /// </summary>
        public void Select() {
            round++;
            findFrog.SetActive(false);
            rightCollider.enabled = false;
            leftCollider.enabled = false;

            ServerHelper.DoorBonusGameRequest(() => {
                leftLightRay.SetActive(true);
                rightLightRay.SetActive(true);
                SpriteRenderer renderer = leftRenderer;
                // Left is the default; the right renderer is used only when the right light is on.
                if (rightLight.activeSelf) {
                    renderer = rightRenderer;
                }
                if (GameState.BonusGame.Score != 0) {
                    renderer.sprite = frogSprite;
                    winObject.SetActive(true);
                    winLabel.text = GameState.BonusGame.Coef.ToString();
                    SoundManager.Instance.Play("superbonus:win");
                    win.SetActive(true);
                    infoBoxBonus.Add((ulong)GameState.BonusGame.Coef);
                    // For example, a win on round 9 resets for round 10, while a win on round 10
                    // goes to EndBonus.
                    if (round < 10) {
                        StartCoroutine(NextStep());
                    } else {
                        StartCoroutine(EndBonus());
                    }
                } else {
                    renderer.sprite = crocSprite;
                    SoundManager.Instance.Play("superbonus:die");
                    lose.SetActive(true);
                    StartCoroutine(EndBonus());
                }
            }, () => BreakBonus());
        }

        private IEnumerator NextStep() {
            yield return new WaitForSeconds(1);
            Reset();
        }

        /// <summary>
        /// Waits 1.5 s, moves the round tally into the full total, then counts it out before
        /// calling BreakBonus.
        /// </summary>
        private IEnumerator EndBonus() {
            yield return new WaitForSeconds(1.5F);
            infoBoxBonus.WinApply();
            StartCoroutine(infoBoxBonus.EndCoroutine(BreakBonus));
        }

        private void BreakBonus() {
            SoundManager.Instance.Stop("superbonus:background");
            StopAllCoroutines();
            CancelInvoke();
            CommonHelper.SlotController.BonusGameEnded();
        }

    }
}
