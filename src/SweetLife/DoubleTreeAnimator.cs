/*
 * Shows a column of tree parts with random sprites and scrolls it down in three one-second steps,
 * then jumps back to the top and shifts the sprites along by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SweetLife {
    public class DoubleTreeAnimator : MonoBehaviour {
        [SerializeField]
        private SpriteRenderer[] treePartRenderers;

        [SerializeField]
        private Sprite[] treePartSprites;

        private List<Sprite> activeSprites = new List<Sprite>();

        private void Start() {
            for (int i = 0; i < treePartRenderers.Length; i++) {
                // activeSprites is filled in renderer order, so it always holds one sprite per
                // renderer.
                Sprite s = treePartSprites[UnityEngine.Random.Range(0, treePartSprites.Length)];
                treePartRenderers[i].sprite = s;
                activeSprites.Add(s);
            }
        }

        public void Move() {
            StartCoroutine(cMove());
        }

        IEnumerator cMove() {
            transform.localPosition = new Vector3(0, 0.06f, 0);
            yield return new WaitForSeconds(1);
            transform.localPosition = new Vector3(0, -0.58f, 0);
            yield return new WaitForSeconds(1);
            transform.localPosition = new Vector3(0, -1.22f, 0);
            yield return new WaitForSeconds(1);
            transform.localPosition = new Vector3(0, 0.7f, 0);
            ChangeSprites();
        }

        private void ChangeSprites() {
            // Removing the first entry and appending a new random one keeps the count equal, so
            // renderer i now shows what renderer i+1 showed before.
            activeSprites.RemoveAt(0);
            activeSprites.Add(treePartSprites[UnityEngine.Random.Range(0, treePartSprites.Length)]);
            for (int i = 0; i < treePartRenderers.Length; i++) {
                treePartRenderers[i].sprite = activeSprites[i];
            }
        }
    }
}
