/*
 * Produces a text dump of the active scene. Print starts from each root object, and Walk descends
 * depth-first, writing one line for each window, visible label, sprite, input, toggle or clickable
 * element, keyed by a slash-separated path. Segment builds each step of that path. Inactive
 * objects end the walk for their whole subtree, so the output covers only what is shown.
 */
using System.Text;
using TinyFrameWork;
using UnityEngine;

namespace Host
{
    /// <summary>A text stand-in for the renderer: what is shown, with the paths that click and type take.</summary>
    public static class ScreenPrinter
    {
        public static string Print()
        {
            StringBuilder sb = new StringBuilder();
            // Walks start only from roots and Walk reaches everything else through children, so
            // each object reached is printed once.
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
                if (go.transform.parent == null)
                    Walk(go.transform, go.name, sb);
            return sb.ToString();
        }

        static void Walk(Transform t, string path, StringBuilder sb)
        {
            // Returning here also skips all children, since an inactive object hides its whole
            // subtree.
            if (!t.gameObject.activeInHierarchy)
                return;
            UIBaseWindow window = t.GetComponent<UIBaseWindow>();
            if (window != null)
                sb.AppendLine("[window " + window.windowID + "] " + path);
            UILabel label = t.GetComponent<UILabel>();
            // Newlines in the label text are escaped so each entry stays on one output line.
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
                sb.AppendLine("  label  " + path + " = " + label.text.Replace("\n", "\\n"));
            UISprite sprite = t.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
            {
                // a tint other than white shows after the name, as RRGGBBAA
                Color32 c = sprite.color;
                // Example: a sprite tinted pure opaque red gives bytes ff,00,00,ff and prints "
                // (ff0000ff)".
                sb.AppendLine("  sprite " + path + " = " + sprite.spriteName
                    + (sprite.color == Color.white ? "" : string.Format(" ({0:x2}{1:x2}{2:x2}{3:x2})", c.r, c.g, c.b, c.a)));
            }
            UIInput input = t.GetComponent<UIInput>();
            if (input != null)
                sb.AppendLine("  input  " + path + " = " + input.value);
            // Because of the else, a toggle is reported only by its on/off state and is never also
            // listed as a button.
            UIToggle toggle = t.GetComponent<UIToggle>();
            if (toggle != null)
                sb.AppendLine("  toggle " + path + " = " + (toggle.value ? "on" : "off"));
            else if (t.GetComponent<UIButton>() != null || t.GetComponent<UIEventListener>() != null)
            {
                BoxCollider box = t.GetComponent<BoxCollider>();
                // The element is marked "(disabled)" when it has no BoxCollider or the collider is
                // turned off.
                sb.AppendLine("  button " + path + (box != null && box.enabled ? "" : " (disabled)"));
            }
            // Children are visited in transform order, the same order Segment counts in, so the
            // numbered paths match.
            foreach (Transform child in t)
                Walk(child, path + "/" + Segment(child), sb);
        }

        // a child's name, with "#N" for the N-th of children so named (N > 1), as GameHost.Find reads it
        static string Segment(Transform child)
        {
            // Counts earlier siblings with the same name: for three children named "Item", the
            // first keeps "Item" and the third becomes "Item#3".
            int n = 1;
            foreach (Transform sibling in child.parent)
            {
                if (sibling == child)
                    break;
                if (sibling.name == child.name)
                    n++;
            }
            return n > 1 ? child.name + "#" + n : child.name;
        }
    }
}
