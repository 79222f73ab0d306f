using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Shorthands for building scene objects, and the generic pass that gives the game's scripts
    /// blank placeholders for the serialized references a builder leaves unset.
    /// </summary>
    public static class Build
    {
        public static GameObject Node(string name, GameObject parent = null, string tag = null, bool active = true)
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
            node.SetActive(active);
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
        /// A clickable NGUI button; the callbacks run on click as its onClick list.
        /// </summary>
        public static UIButton Button(GameObject parent, string name, params EventDelegate.Callback[] onClick)
        {
            var node = Node(name, parent);
            node.AddComponent<BoxCollider>();
            var button = node.AddComponent<UIButton>();
            foreach (var callback in onClick)
            {
                button.onClick.Add(new EventDelegate(callback));
            }
            return button;
        }

        /// <summary>
        /// A button carrying a script that reacts to the click itself (OnClick).
        /// </summary>
        public static T Button<T>(GameObject parent, string name) where T : Component
        {
            return Button(parent, name).gameObject.AddComponent<T>();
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

        /// <summary>
        /// A popup prefab: a widget root with a message and a close button.
        /// </summary>
        public static GameObject Popup(string name, string text)
        {
            var popup = Node(name);
            popup.AddComponent<UIWidget>();
            Label(popup, "Text", text);
            Closing(popup, "CloseButton");
            return popup;
        }

        /// <summary>
        /// A button that also closes its popup.
        /// </summary>
        public static UIButton Closing(GameObject popup, string name, params EventDelegate.Callback[] onClick)
        {
            var button = Button(popup, name, onClick);
            button.gameObject.AddComponent<ClosePopup>().Popup = popup;
            return button;
        }

        /// <summary>
        /// A button that opens the named popup even while another is open.
        /// </summary>
        public static OpenPopup Link(GameObject parent, string name, string popupName)
        {
            var link = Button<OpenPopup>(parent, name);
            link.popupName = popupName;
            link.CheckOpenedPopup = false;
            return link;
        }

        /// <summary>
        /// Fills what Unity would have: every unset serialized field of the game's scripts under
        /// root gets a blank placeholder (a child object named after the field with the engine or
        /// NGUI component it wants, a blank sprite, texture or material, an empty string, list or
        /// array, a new serializable object).
        /// </summary>
        public static GameObject AutoFill(GameObject root)
        {
            var game = typeof(BaseController).Assembly;
            foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                for (var type = behaviour.GetType(); type != null && type.Assembly == game; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized && !field.IsInitOnly && field.GetValue(behaviour) == null)
                        {
                            var value = Placeholder(behaviour.gameObject, field.Name, field.FieldType);
                            if (value != null)
                            {
                                field.SetValue(behaviour, value);
                            }
                        }
                    }
                }
            }
            return root;
        }

        private static object Placeholder(GameObject owner, string name, Type type)
        {
            if (type == typeof(GameObject))
                return Node(name, owner);
            if (typeof(Component).IsAssignableFrom(type))
                return type.IsAbstract || type.Assembly == typeof(BaseController).Assembly ? null : Node(name, owner).AddComponent(type);
            if (type == typeof(Sprite))
                return Sprite.Create(name);
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return new Texture2D(1, 1) { name = name };
            if (type == typeof(Material))
                return new Material(name);
            if (type == typeof(string))
                return string.Empty;
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
                return Activator.CreateInstance(type);
            if (type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}
