/*
 * Drives one row of the in-game rank list. Awake caches the child widgets. Init and UpdateRankItem
 * fill the head sprite and name, and mark the local player with a visible background and a yellow
 * name. ShowMsg replays the row's scale tween and shows an emotion sprite or a fixed one.
 */
using UnityEngine;
namespace TinyFrameWork
{
	public class UIGameRankItem : MonoBehaviour
	{
		UISprite spHead;
		UILabel lbName;
		UILabel lbState;
		UISprite spBG;

		UIEmotiongif emotionGif;
		TweenScale itemScale;

		void Awake()
		{
			spHead = GameUtility.FindDeepChild< UISprite >( gameObject , "head" );
			lbName = GameUtility.FindDeepChild< UILabel >( gameObject , "name" );
			lbState = GameUtility.FindDeepChild< UILabel >( gameObject , "state-Label" );
			spBG = GameUtility.FindDeepChild< UISprite >( gameObject , "MySprite" );
			emotionGif = GameUtility.FindDeepChild< UIEmotiongif >( gameObject , "msg");
			itemScale = GetComponent< TweenScale >();
            
		}

		public string NickName
		{
			get { return lbName.text; }
		}

		/// <summary>
		/// Init always clears the status label; only UpdateRankItem writes a status text.
		/// </summary>
		public void Init(string headname , bool isplayer , int state , string name )
		{
			gameObject.SetActive( true ) ;
			spHead.spriteName = headname;
			lbName.text = name;
			lbState.text = string.Empty;
			if( isplayer )
			{
				spBG.gameObject.SetActive( true ) ;
				lbName.color = Color.yellow;
			}
			else
			{
				spBG.gameObject.SetActive( false ) ;
				lbName.color = Color.black;
			}
		}

        public void UpdateRankItem(string headname, bool isplayer, int state, string name,bool islost,bool ischeat)
        {
            spHead.spriteName = headname;
            lbName.text = name;
            if (islost)
            {
                lbState.text = "离开游戏";
            }
            else
            {
                lbState.text = string.Empty;
            }

            // This check comes after islost, so when both flags are true the cheat text overwrites
            // the left-game text.
            if (ischeat)
            {
                lbState.text = "非法操作";
            }
            if (isplayer)
            {
                spBG.gameObject.SetActive(true);
                lbName.color = Color.yellow;
            }
            else
            {
                spBG.gameObject.SetActive(false);
                lbName.color = Color.black;
            }
        }

		public void ShowMsg( int nflag , int index )
		{
			// Resetting before PlayForward makes the pop animation replay each time ShowMsg is
			// called.
			itemScale.ResetToBeginning();
			itemScale.PlayForward();
			if ( nflag == 2 )
			{
				// The index becomes a letter offset from 'a', so index 0 gives "e_a_1" and index 3
				// gives "e_d_1".
				emotionGif.EmotionSpriteName = string.Format( "e_{0}_1" , (char)( 'a' + index ) );
			}
			else
			{
				emotionGif.EmotionSpriteName = string.Format( "y_y_1" );
			}
		}
	}
}
