/*
 * Fills an "item hit" tip from a racer name and an item id from 0 to 2, adding "击中！" to that
 * item's name.
 */
using UnityEngine;

namespace TinyFrameWork
{
	public class InGameHitItemTip : MonoBehaviour {
		
		private UILabel lbName;
		private UILabel lbItem;
		string[] strName;
		// Use this for initialization
		void Awake () 
		{
			lbName = GameUtility.FindDeepChild<UILabel>(gameObject, "name");
			lbItem = GameUtility.FindDeepChild<UILabel>(gameObject, "daoju");
			strName = new string[]
			{
				"火箭弹",
				"龙卷风",
				"烟雾弹",
			};
		}
		
		/// <summary>
		/// Awake must have run first, and an id outside 0–2 throws IndexOutOfRangeException.
		/// </summary>
		public void Init(string name, int id)
		{
			lbName.text = name;
			lbItem.text = strName[id] + "击中！";
		}
	}
}
