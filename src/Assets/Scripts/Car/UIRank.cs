/*
 * Shows one racer's place marker over a car: a sprite picked by place and tinted yellow for the
 * logged-in user or cyan for others, plus a lock texture shown for some rivals. UIRankManager
 * calls Set_Rank_Data on each rank update, and UITargetFollower sets IsHide every frame.
 */
using UnityEngine;
using APP;

namespace TinyFrameWork
{
    public class UIRank : MonoBehaviour 
    {
        public UISprite rankValue;
        public UITexture lockCarTexture;
        bool isHide;

        /// <summary>
        /// Setting this stores the flag and passes the same value to SetActive on the rank sprite's
        /// object.
        /// </summary>
        public bool IsHide 
        {
            get 
            {
                return isHide;
            }
            set 
            {
                this.isHide = value;
                rankValue.gameObject.SetActive(isHide);
            }
        }

        void Awake() 
        {
            rankValue = transform.FindChild("rank").GetComponent<UISprite>();
        }

        // Use this for initialization
        void Start() 
        {

        }
	
        // Update is called once per frame
        void Update() 
        {

        }

        public void Set_Rank_Data(int rank, int myRank, CarAttri car) 
        {
            // The rank argument is zero-based, so rank 0 selects the sprite ending in "_1".
            rankValue.spriteName = "car_olx_youxinei_mingci_" + (rank + 1).ToString();

            // The local player's marker is yellow and never shows the lock texture.
            if (car.strRacerid == AppConfig.g_pInfo.UserID) 
            {
                rankValue.color = new Color(255.0f / 255, 255.0f / 255, 18.0f / 255, 1);
                rankValue.transform.FindChild("playSprite").GetComponent<UISprite>().color = rankValue.color;
                lockCarTexture.gameObject.SetActive(false);
            }
            else 
            {
                rankValue.color = new Color(9.0f / 255, 237.0f / 255, 1, 1);
                rankValue.transform.FindChild("playSprite").GetComponent<UISprite>().color = rankValue.color;

                // For other cars the lock appears only while no free prop is current and myRank >
                // rank, e.g. myRank 3 and rank 1 shows it.
                if (UIInGame.Instance != null) 
                {
                    if (UIInGame.Instance.CurrentFreeProp == PropType.None) 
                    {
                        lockCarTexture.gameObject.SetActive(myRank > rank);
                    }
                    else 
                    {
                        lockCarTexture.gameObject.SetActive(false);
                    }
                }
            }
        }

    }
}
