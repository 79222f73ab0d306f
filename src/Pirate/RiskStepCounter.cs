/*
 * Advances a counter sprite on each double step, beginning at numSprites[0] after every enable,
 * since step restarts at -1.
 */
using UnityEngine;

namespace Pirate
{
    public class RiskStepCounter : MonoBehaviour
    {
        private int step;

        [SerializeField]
        private Sprite[] numSprites;

        [SerializeField]
        private SpriteRenderer counterRenderer;

        private void OnEnable()
        {
            this.step = -1;
        }

        private void DoubleNextStepMessage()
        {
            ++step;

            // Past the last sprite the picture stops changing while step keeps counting.
            if (step < numSprites.Length)
            {
                counterRenderer.sprite = numSprites[step];
            }
        }
    }
}
