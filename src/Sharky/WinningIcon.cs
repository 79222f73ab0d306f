/*
 * Drives one reel cell's win overlay: an icon played through SlotAnimationPlayer, a black backing,
 * a frame sprite, swim and boat Animators and a chest score label. Sorting orders layer the cell:
 * 2/4 at rest, 5/6 once a win clip is played and 11/12 while framed. The other methods only start
 * Animator states or named clips and play their sounds.
 */
using UnityEngine;
using System.Collections;
using UnitySlot;

namespace Sharky {
    /// <summary>
    /// Контроллер анимации иконки наград.
    /// </summary>
    public class WinningIcon : MonoBehaviour {
        [SerializeField] private SpriteRenderer frameRenderer;
        [SerializeField] private SlotAnimationPlayer iconAnimationPlayer;
        [SerializeField] private SpriteRenderer blackBack;
        [SerializeField] private SpriteRenderer icon;

        [SerializeField] private Animator swim;
        [SerializeField] private Animator boat;
        [SerializeField] private UILabel chestScore;

        /// <summary>
        /// HideChestScore only disables the label, so the formatted text stays until the next
        /// ShowChestScore.
        /// </summary>
        public void ShowChestScore(ulong score) {
            chestScore.text = StringUtil.FormatMoney(score);
            chestScore.enabled = true;
        }

        public void HideChestScore() {
            chestScore.enabled = false;
        }

        public void PlayMoveBoat() {
            boat.Play("boat_rowing");
        }

        public void PlaySharky() {
            iconAnimationPlayer.TryPlayClip("sharky");
        }

        public void PlayRower() {
            iconAnimationPlayer.TryPlayClip("rower");
        }

        public void PlayChest() {
            iconAnimationPlayer.Animate = false;
            SoundManager.Instance.Play("freespin:chest");
            iconAnimationPlayer.TryPlayClip("chest");
        }

        public void PlayShowBoat() {
            iconAnimationPlayer.TryPlayClip("boat");
        }

        public void ShowIsland() {
            iconAnimationPlayer.TryPlayClip("island");
        }

        public void ShowBoat() {
            boat.Play("boat_sitting");
        }

        public void HideBoat() {
            boat.Play("boat_hiden");
        }

        public void SetBoatEmpty() {
            boat.Play("boat_empty");
        }

        public void ClearSwim() {
            swim.Play("sw_clear");
        }

        public void PlaySwim(int up, int right) {
            StartCoroutine(Swim(up, right));
        }

        /// <summary>
        /// Builds the Animator state from the signs of up and right, vertical part first: up 1 with
        /// right -1 plays "sw_up_left", and both zero plays plain "sw". The swim sound is stopped
        /// after a fixed 1.7 seconds, whatever the clip length.
        /// </summary>
        IEnumerator Swim(int up, int right) {
            string dir = "sw";
            string dirRevert = "sw";

            if (up != 0) {
                if (up > 0) {
                    dir += "_up";
                    dirRevert += "_down";
                } else {
                    dir += "_down";
                    dirRevert += "_up";
                }
            }

            if (right != 0) {
                if (right > 0) {
                    dir += "_right";
                    dirRevert += "_left";
                } else {
                    dir += "_left";
                    dirRevert += "_right";
                }
            }

            SoundManager.Instance.Play("freespin:swim");
            swim.Play(dir);
            yield return new WaitForSeconds(1.7f);
            SoundManager.Instance.Stop("freespin:swim");
        }

        public void PlayWinClip(int symbol) {
            // Both PlayWinClip and ShowFrame activate the GameObject; Hide does not deactivate it.
            gameObject.SetActive(true);
            // A clip already running is left alone; otherwise the symbol's overlay clip is played,
            // for example symbol 3 gives "3:win:overlay".
            if (!iconAnimationPlayer.Animate) {
                iconAnimationPlayer.TryPlayClip(symbol + ":win:overlay");
            }
            // Orders 5/6 lift the cell above its resting 2/4 but keep it below a framed cell's
            // 11/12.
            blackBack.sortingOrder = 5;
            icon.sortingOrder = 6;
        }

        public void Show() {
            icon.enabled = true;
            blackBack.enabled = true;
        }

        public void ShowFrame(Sprite frame) {
            gameObject.SetActive(true);
            frameRenderer.sprite = frame;
            blackBack.sortingOrder = 11;
            icon.sortingOrder = 12;
        }

        public void HideFrame() {
            frameRenderer.sprite = null;
            // Min only lowers orders raised by ShowFrame, so a cell lifted by PlayWinClip keeps
            // 5/6 and a resting cell keeps 2/4.
            blackBack.sortingOrder = Mathf.Min(blackBack.sortingOrder, 5);
            icon.sortingOrder = Mathf.Min(icon.sortingOrder, 6);
        }

        public void Hide() {
            HideFrame();
            blackBack.sortingOrder = 2;
            icon.sortingOrder = 4;
            iconAnimationPlayer.Animate = false;
            // Restores resting orders 2/4 and blanks the sprite on the animation player's own
            // SpriteRenderer.
            iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
        }
    }
}
