/*
 * Shows an info box holding twice the current total win, drawn through a SpriteNumber. The box is
 * hidden on Start and once a choice is made.
 */
using UnityEngine;
using UnitySlot;

namespace Pirate
{
    public class InfoBoxDouble : MonoBehaviour
    {
        [SerializeField]
        private Sprite emptySprite;

        [SerializeField]
        private Sprite[] numSprites;

        [SerializeField]
        private UI2DSprite[] spriteFields;

        [SerializeField]
        private GameObject infoBox;

        [SerializeField]
        private SpriteNumber sn;

        void Start()
        {
            this.ResetState();
        }

        /// <summary>
        /// Call from game message
        /// </summary>
        public void DoubleNextStepMessage()
        {
            // The doubled amount goes through float before ShowDouble converts it to ulong.
            this.ShowDouble((float)GameState.CurrentGame.TotalWinScore * 2);
        }

        /// <summary>
        /// Call from game message
        /// </summary>
        public void ChoiceIsMade()
        {
            this.infoBox.SetActive(false);
        }

        public void ShowDouble(float value)
        {
            ResetState();

            // Casting to ulong drops any fraction, so 7.9 shows as 7.
            SetDoubleValue((ulong)value);

            infoBox.SetActive(true);
        }

        void SetDoubleValue(ulong value)
        {
            sn.Value = value;
        }

        private void ResetState()
        {
            this.infoBox.SetActive(false);
        }
    }
}
