/*
 * Clicking this item's bg child sends a kind-2 short chat message with the item's index, closes
 * the chat panel and starts the send wait coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
namespace TinyFrameWork
{
	public class UIChatItem : MonoBehaviour
	{
		Transform bg;
		int index;

		void Awake()
		{
			bg = GameUtility.FindDeepChild( gameObject , "bg" );

			// Only the last character of the name is read, so the object name must end in a single
			// digit, or int.Parse throws.
			index = int.Parse( name[name.Length - 1].ToString() );

			UIEventListener.Get(bg.gameObject).onClick = (GameObject obj)=>{

                Dictionary<string, object> emotionDic = new Dictionary<string, object>();
                TalkingDataGA.OnEvent("sendExpression", emotionDic);

				NetConnection.g_pInstance.PlayerTalkShortTxt( 2 , index ) ;
				UIInGame.Instance.HideChatPanel();
				UIInGame.Instance.StartCoroutine( UIInGame.Instance.SendWaitTime() );
			};
		}
	}
}
