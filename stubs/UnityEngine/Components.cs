// Stand-in for the Unity engine: renderers, colliders, animator and audio components (they keep what is set).
using System.Collections.Generic;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                instanced = false;
            }
        }

        /// <summary>The renderer's own copy of its material, made on first read.</summary>
        public Material material
        {
            get
            {
                if (!instanced && shared != null)
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)" };
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = true;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collision
    {
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;

        public int nameHash { get { return hash; } }

        /// <summary>Grows by 1 per simulated second since the last Play or SetTrigger.</summary>
        public float normalizedTime { get { return time; } }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private List<string> triggers = new List<string>();
        private int stateHash;
        private double stateStart;

        public float speed { get; set; } = 1f;

        /// <summary>Name of the state last played by name (null when only a hash was played).</summary>
        public string currentStateName { get; private set; }

        /// <summary>Triggers set so far, in order.</summary>
        public IList<string> setTriggers { get { return triggers.AsReadOnly(); } }

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }

        public void SetInteger(string name, int value) { ints[name] = value; }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            // Unity's SetTrigger only sets the parameter; here it also restarts the clock of the
            // current state.
            stateStart = Engine.Now;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // This hashes with string.GetHashCode, so the hash differs from Animator.StringToHash.
            // In Unity, playing by name and by that hash picks the same state.
            Play((stateName ?? string.Empty).GetHashCode(), layer, normalizedTime);
            currentStateName = stateName;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != stateHash) currentStateName = null;
            stateHash = stateNameHash;
            stateStart = Engine.Now - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // normalizedTime here counts seconds and ignores speed and clip length, unlike Unity,
            // where 1 means one full pass through the state.
            return new AnimatorStateInfo { hash = stateHash, time = (float)(Engine.Now - stateStart) };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Plays nothing.</summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
