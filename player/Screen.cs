/*
 * Writes a text snapshot of the UI: the scene, the popup names, any native dialog, then a
 * depth-first walk of every active root listing its shown widgets by slash path, followed by the
 * phone's toasts, shares and opened URLs, and finally a "--" line. Toasts and URLs are cleared
 * once printed. Shares are kept, and only those past a remembered count are printed, so each call
 * reports what has happened since the one before.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;

namespace Player
{
    /// <summary>
    /// Prints what a player would see: the active scene, the open popups and native dialog, every
    /// visible label, sprite, texture, toggle, button and bar with its path, then the phone's
    /// toasts, its new shares and the links opened.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// The number of shares already printed, which Print skips; this counts on the share list
        /// only ever growing.
        /// </summary>
        private static int sharesShown;

        public static void Print(TextWriter output)
        {
            output.WriteLine("scene: " + Engine.ActiveScene);
            if (PopupManager.Instance != null)
            {
                foreach (Transform popup in PopupManager.Instance.transform)
                {
                    // Instantiated popups carry Unity's "(Clone)" suffix, which is removed here,
                    // so "Gifts(Clone)" prints as "Gifts".
                    output.WriteLine("popup: " + popup.name.Replace("(Clone)", string.Empty));
                }
            }
            var dialog = NativeDialogs.Current;
            if (dialog != null)
            {
                output.WriteLine("dialog: " + dialog.Title + " | " + dialog.Message + " [" + string.Join(", ", dialog.Buttons) + "]");
            }
            foreach (var root in Engine.RootObjects)
            {
                Print(output, root.transform);
            }
            foreach (var toast in Device.Phone.Toasts)
            {
                output.WriteLine("toast: " + toast);
            }
            // Clearing after printing means each toast shows up in exactly one snapshot.
            Device.Phone.Toasts.Clear();
            foreach (var share in Device.Phone.Shares.Skip(sharesShown))
            {
                output.WriteLine("share " + share.Kind + (share.Recipient == null ? "" : " to " + share.Recipient) + ": " + share.Text.Replace("\n", " "));
            }
            // Storing the new count makes the next call print only later shares; with 3 shown and
            // 5 present, shares 4 and 5 print and the count becomes 5.
            sharesShown = Device.Phone.Shares.Count;
            foreach (var url in Engine.OpenedUrls)
            {
                output.WriteLine("url: " + url);
            }
            Engine.OpenedUrls.Clear();
            output.WriteLine("--");
        }

        /// <summary>
        /// Recurses up to the root and joins names with "/", giving paths such as
        /// Gifts/Container/Empty; names are not made unique, so two siblings with the same name
        /// print the same path.
        /// </summary>
        public static string PathOf(Transform node)
        {
            return node.parent == null ? node.name : PathOf(node.parent) + "/" + node.name;
        }

        private static void Print(TextWriter output, Transform node)
        {
            // An inactive node is skipped with its whole subtree, since activeInHierarchy is false
            // for every descendant too.
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            var path = PathOf(node);
            foreach (var label in node.GetComponents<UILabel>())
            {
                if (label.enabled && !string.IsNullOrEmpty(label.text)) output.WriteLine("label " + path + ": " + label.text);
            }
            foreach (var sprite in node.GetComponents<UISprite>())
            {
                if (sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) output.WriteLine("sprite " + path + ": " + sprite.spriteName);
            }
            foreach (var sprite in node.GetComponents<UI2DSprite>())
            {
                if (sprite.enabled && sprite.sprite2D != null) output.WriteLine("sprite " + path + ": " + sprite.sprite2D.name);
            }
            foreach (var texture in node.GetComponents<UITexture>())
            {
                if (texture.enabled && texture.mainTexture != null) output.WriteLine("texture " + path + ": " + texture.mainTexture.name);
            }
            // Toggles, buttons and bars always print their state, even when disabled or empty,
            // unlike the widgets above, which are dropped when disabled or blank.
            foreach (var toggle in node.GetComponents<UIToggle>())
            {
                output.WriteLine("toggle " + path + ": " + (toggle.value ? "on" : "off"));
            }
            foreach (var sprite in node.GetComponents<SpriteRenderer>())
            {
                if (sprite.enabled && sprite.sprite != null) output.WriteLine("sprite " + path + ": " + sprite.sprite.name);
            }
            foreach (var button in node.GetComponents<UIButton>())
            {
                output.WriteLine("button " + path + ": " + (button.isEnabled ? "enabled" : "disabled"));
            }
            foreach (var bar in node.GetComponents<UIProgressBar>())
            {
                // The bar value is a 0 to 1 fraction, printed rounded as a percentage, so 0.456
                // prints 46%.
                output.WriteLine("bar " + path + ": " + Mathf.RoundToInt(bar.value * 100) + "%");
            }
            // Children are visited in sibling order, so the listing is a stable pre-order.
            for (var i = 0; i < node.childCount; i++)
            {
                Print(output, node.GetChild(i));
            }
        }
    }
}
