/*
 * Fills an "item picked up" tip from a racer name and an item id from 0 to 3. The id chooses the
 * item name, the icon sprite, and an icon position from parallel tables built in Awake.
 */
using UnityEngine;

namespace TinyFrameWork
{
	public class InGameGetItemTip : MonoBehaviour {
		
		private UILabel lbName;
		private UILabel lbItem;
		private UISprite spIcon;
		private string[] strName;
		private int[,] nCord;
		public string[] strIcon;	
		// Use this for initialization
		void Awake () 
		{
			lbName = GameUtility.FindDeepChild<UILabel>(gameObject, "name");
			lbItem = GameUtility.FindDeepChild<UILabel>(gameObject, "daoju");
			spIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "icon");
			
			strName = new string[]
			{
				"火箭弹",
				"无敌护盾",
				"烟雾弹",
				"加速",
			};
			
			// Icon positions for each item id: the first column is local x and the second is local
			// y.
			nCord = new int[,]
			{
				{222,  5},//红
				{252,  5},//黄
				{222,  5},//蓝
				{194,  5},//绿
			};
			
			strIcon = new string[]
			{
				"c5OL_yxn_tb4",//红
				"c5OL_yxn_tb10",//黄
				"c5OL_yxn_tb11",//蓝
				"c5OL_yxn_tb12"//绿
			};

		}
		
		/// <summary>
		/// Awake must have run before this is called. An id outside 0–3 throws
		/// IndexOutOfRangeException from the table look-ups.
		/// </summary>
		public void Init(string name, int id)
		{
			lbName.text = name;
			lbItem.text = strName[id];
			spIcon.spriteName = strIcon[id];
			
			//添加坐标偏移
			spIcon.transform.localPosition = new Vector3(nCord[id, 0], nCord[id, 1]);
		}
	}
}
