/*
 * Finds widgets by name anywhere below a root, for the UI scripts that look up their children at
 * run time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public static class GameUtility
    {
        /// <summary>The first descendant (breadth first) with that name, or at that path "a/b/c" below some descendant.</summary>
        public static Transform FindDeepChild(this GameObject root, string strPath)
        {
            Queue<Transform> pQueue = new Queue<Transform>();
            pQueue.Enqueue(root.transform);
            // Each transform is tried with Transform.Find before its children are queued, so a
            // match nearer the root wins over a deeper one with the same name.
            while (pQueue.Count > 0)
            {
                Transform t = pQueue.Dequeue();
                Transform found = t.Find(strPath);
                if (found != null)
                    return found;
                foreach (Transform child in t)
                    pQueue.Enqueue(child);
            }
            return null;
        }

        public static T FindDeepChild<T>(this GameObject root, string strPath) where T : Component
        {
            Transform t = FindDeepChild(root, strPath);
            // Gives null when nothing matches or when the match has no T.
            return t != null ? t.GetComponent<T>() : null;
        }
    }
}
