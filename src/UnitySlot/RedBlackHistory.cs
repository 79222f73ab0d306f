/*
 * History strip of four sprites. AddImmediately fills the renderers in order. Add stores the new
 * sprite and tweens the strip by deltaPosition for one second; the handler then snaps it back,
 * drops the oldest sprite, appends the pending one and redraws every renderer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnitySlot
{
    public class RedBlackHistory : RedBlackHistoryBase
    {
        const int MaxHistoryLength = 4;

        [SerializeField]
        private List<SpriteRenderer> history = new List<SpriteRenderer>();
     
        [SerializeField]
        private Vector3 deltaPosition;

        private List<Sprite> sprites = new List<Sprite>();
        private Sprite pendingSprite;
        private Vector3 defaulPosition;
        private TweenPosition tweenPosition;

        public override int GetHeight()
        {
            return MaxHistoryLength;
        }

        void Awake()
        {
            defaulPosition = transform.localPosition;
        }

        public override void AddImmediately(Sprite sprite)
        {
            // Needs at least as many renderers as sprites added, so four for a full strip.
            history[sprites.Count].sprite = sprite;
            sprites.Add(sprite);
        }

        public override void Add(Sprite sprite)
        {
            pendingSprite = sprite;
            tweenPosition = TweenPosition.Begin(gameObject, 1f, defaulPosition + deltaPosition);
            Invoke("TweenFishihedHandler", 1f);
        }

        private void TweenFishihedHandler()
        {
            tweenPosition.enabled = false;
            transform.localPosition = defaulPosition;

            // Expects the list to be already full from AddImmediately, so the count stays at four.
            sprites.RemoveAt(0);
            sprites.Add(pendingSprite);

            for (int i = 0; i < sprites.Count; i++)
			{
                history[i].sprite = sprites[i];
			}
        }
    }
}
