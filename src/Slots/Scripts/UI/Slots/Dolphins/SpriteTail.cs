/*
 * Sets the texture offset and scale on this object's renderer material, so a sprite texture can be
 * shifted or tiled. Values set before Start are stored and applied once Start finds the renderer.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Dolphins
{
    public class SpriteTail : MonoBehaviour
    {
        SpriteRenderer sprite;

        [SerializeField]
        Vector2 offset = Vector2.zero;

        public Vector2 Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
                Apply();
            }
        }

        [SerializeField]
        Vector2 scale = Vector2.one;

        public Vector2 Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
                Apply();
            }
        }

        void Start()
        {
            sprite = GetComponent<SpriteRenderer>();
            Apply();
        }

        void Apply()
        {
            if (sprite != null && sprite.material != null)
            {
                // sharedMaterial is changed, so every renderer using that material shows the new
                // offset and scale.
                sprite.gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureOffset = offset;
                sprite.gameObject.GetComponent<Renderer>().sharedMaterial.mainTextureScale = scale;
            }
        }
    }
}
