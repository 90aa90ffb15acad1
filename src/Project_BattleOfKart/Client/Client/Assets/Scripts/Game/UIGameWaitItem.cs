/*
 * Fills one row of the waiting list: the background depends on the player flag, then come a rank
 * title and a finish time given in milliseconds.
 */
using UnityEngine;
namespace TinyFrameWork
{
	public class UIGameWaitItem : MonoBehaviour
	{

		UILabel lbTitle;
		UISprite spBG;
		UILabel lbTime;
		void Awake()
		{
			lbTitle = GameUtility.FindDeepChild< UILabel >( gameObject , "title-Label" );
			spBG = GameUtility.FindDeepChild< UISprite >( gameObject , "BG" );
			lbTime = GameUtility.FindDeepChild< UILabel >( gameObject , "time" );
		}

		public void InitItem( int isplayer , int time , int index )
		{
			if ( isplayer == 0 )
			{
				spBG.spriteName = "c5_OL_jjs_tiao2";
			}
			else
			{
				spBG.spriteName = "c5_OL_jjs_tiao1";
			}
			lbTitle.text = string.Format( "第{0}名" , index );
			lbTime.text = FormatTime( time / 1000f );

		}


		/// <summary>
		/// Example: 83500 ms arrives as t = 83.5, giving minute 1, second 23 and msecond 500, which
		/// is shown as "01:23.500".
		/// </summary>
		string FormatTime(float t)
		{
			int minute = (int)( t / 60 );
			int second = (int)t - minute * 60;
			int msecond = (int)( ( t - (int)t ) * 1000 );
			string strTime = string.Format( "{0:D2}:{1:D2}.{2:D3}" , minute , second , msecond );
			return strTime;
		}
	}
}
