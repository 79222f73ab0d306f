/*
 * Switches the red and black click colliders of the risk-round picker on and off, and overrides
 * the base Awake with an empty one.
 */
using UnityEngine;

namespace BigRobbery
{
    public class RedBlackPicker : global::RedBlackPicker
    {
        [SerializeField] Collider redPickerCollider, blackPickerCollider;
        public override void Awake()
        {
        }

        void OnEnable()
        {
            if (redPickerCollider != null)
                redPickerCollider.enabled = true;

            if (blackPickerCollider != null)
                blackPickerCollider.enabled = true;
        }

        public override void ResetState()
        {
            redPickerCollider.enabled = true;
            blackPickerCollider.enabled = true;
        }

        public override void ActivateRed()
        {
            // Either choice disables both colliders, so no second pick is possible until
            // ResetState or OnEnable turns them back on.
            redPickerCollider.enabled = false;
            blackPickerCollider.enabled = false;
        }

        public override void ActivateBlack()
        {
            redPickerCollider.enabled = false;
            blackPickerCollider.enabled = false;
        }

    }

}
