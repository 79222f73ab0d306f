using UnityEngine;

namespace Player
{
    /// <summary>
    /// Shorthands for building scene objects.
    /// </summary>
    public static class Build
    {
        public static GameObject Node(string name, GameObject parent = null, string tag = null)
        {
            var node = new GameObject(name);
            if (parent != null)
            {
                node.transform.SetParent(parent.transform);
            }
            if (tag != null)
            {
                node.tag = tag;
            }
            return node;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Node(name, parent).AddComponent<T>();
        }

        public static UILabel Label(GameObject parent, string name, string text = "")
        {
            var label = Child<UILabel>(parent, name);
            label.text = text;
            return label;
        }

        /// <summary>
        /// The loading bar with its "Progress Bar" and "Label" children, as the loaders expect.
        /// </summary>
        public static LoadingProgressBar LoadingBar(GameObject owner)
        {
            var bar = owner.AddComponent<LoadingProgressBar>();
            bar.ProgressBar = Child<UIProgressBar>(owner, "Progress Bar");
            bar.ProgressLabel = Label(owner, "Label");
            return bar;
        }
    }
}
