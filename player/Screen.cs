using System.IO;
using UnityEngine;
using UnityEngine.Hosting;

namespace Player
{
    /// <summary>
    /// Prints what a player would see: the active scene, then every visible label, sprite, button
    /// and progress bar with its path, then the phone's toasts.
    /// </summary>
    public static class Screen
    {
        public static void Print(TextWriter output)
        {
            output.WriteLine("scene: " + Engine.ActiveScene);
            foreach (var root in Engine.RootObjects)
            {
                Print(output, root.transform, root.name);
            }
            foreach (var toast in Device.Phone.Toasts)
            {
                output.WriteLine("toast: " + toast);
            }
            Device.Phone.Toasts.Clear();
            output.WriteLine("--");
        }

        private static void Print(TextWriter output, Transform node, string path)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var label in node.GetComponents<UILabel>())
            {
                if (label.enabled) output.WriteLine("label " + path + ": " + label.text);
            }
            foreach (var sprite in node.GetComponents<UISprite>())
            {
                if (sprite.enabled) output.WriteLine("sprite " + path + ": " + sprite.spriteName);
            }
            foreach (var sprite in node.GetComponents<UI2DSprite>())
            {
                if (sprite.enabled && sprite.sprite2D != null) output.WriteLine("sprite " + path + ": " + sprite.sprite2D.name);
            }
            foreach (var button in node.GetComponents<UIButton>())
            {
                output.WriteLine("button " + path + ": " + (button.isEnabled ? "enabled" : "disabled"));
            }
            foreach (var bar in node.GetComponents<UIProgressBar>())
            {
                output.WriteLine("bar " + path + ": " + Mathf.RoundToInt(bar.value * 100) + "%");
            }
            for (var i = 0; i < node.childCount; i++)
            {
                var child = node.GetChild(i);
                Print(output, child, path + "/" + child.name);
            }
        }
    }
}
