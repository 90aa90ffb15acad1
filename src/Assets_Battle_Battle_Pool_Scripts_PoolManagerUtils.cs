using UnityEngine;

namespace PathologicalGames{
	/// <summary>
	/// Internal helpers that forward directly to GameObject.SetActive and activeInHierarchy.
	/// </summary>
	public static class PoolManagerUtils {
		/// <summary>
		/// Call gameObject.SetActive in a safe way.
		/// </summary>
		internal static void SetActive(GameObject obj, bool state){
			obj.SetActive(state);
		}
		
		/// <summary>
		/// Call gameObject.activeInHierarchy in a safe way.
		/// </summary>
		internal static bool activeInHierarchy(GameObject obj){
			return obj.activeInHierarchy;
		}
	}
}
