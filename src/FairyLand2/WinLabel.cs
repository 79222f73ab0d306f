/*
 * Pops up a coefficient label and keeps it drifting. Show sets both texts, activates the object
 * and starts Animate. Animate slides coef from 'from' toward 'target', then loops forever, moving
 * it to random points around target on alternating sides. The loop stops only when the object is
 * disabled.
 */
using System.Collections;
using UnitySlot;
using UnityEngine;

namespace FairyLand2 {
    public class WinLabel : MonoBehaviour {
        [SerializeField]
        private UILabel xbet;
        [SerializeField]
        private UILabel coef;
        [SerializeField]
        private Vector3 from;
        [SerializeField]
        private Vector3 target;
        [SerializeField]
        private Vector2 maxSwim;


        public void OnDisable() {
            StopAllCoroutines();
        }

        public void Show(string coefText) {
            coef.text = coefText;
            xbet.text = coefText + "xBet";
            // Both labels start hidden; Animate then shows coef, and xbet stays hidden.
            xbet.gameObject.SetActive(false);
            coef.gameObject.SetActive(false);

            gameObject.SetActive(true);
            StartCoroutine(Animate());
        }

        private IEnumerator Animate() {
            SoundManager.Instance.Play("bonus:showwin");
            float time = 0.5f;
            float animateTime = 0;
            coef.gameObject.SetActive(true);
            coef.transform.localPosition = from;
            // Only half of the 0.5 s runs, so Lerp stops near t = 0.5 and the label ends about
            // halfway between from and target.
            while(animateTime < time/2) {
                yield return new WaitForEndOfFrame();
                animateTime+= Time.deltaTime;
                coef.transform.localPosition = Vector3.Lerp(from , target , animateTime/time );
            }

            int sign = 1;
            time = 0.7f;
            while(true) {
                animateTime = 0;
                sign *= -1;
                // Each axis offset is 0 to maxSwim and its sign flips every cycle. For example,
                // maxSwim (0.2, 0.1) puts the point above and right of target in one cycle and
                // below and left in the next. Storing it as Vector2 drops z, so each cycle also
                // lerps z toward 0.
                Vector2 swim = target + new Vector3( UnityEngine.Random.Range(0,maxSwim.x) , UnityEngine.Random.Range(0,maxSwim.y) , 0) * sign;
                Vector3 current = coef.transform.localPosition;
                while(animateTime < time) {
                    yield return new WaitForEndOfFrame();
                    animateTime+= Time.deltaTime;
                    coef.transform.localPosition = Vector3.Lerp(current, swim, animateTime / time);                }
            }
        }
    }
}
