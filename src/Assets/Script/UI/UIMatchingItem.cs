/*
 * Shows one racer slot in the matching window. Awake caches the child widgets under "hide" and
 * "BG", then empties the slot. InitItem fills in the rank, avatar, name, kart and skill sprites
 * from a MatchedRacerInfo, and a null info empties the slot again. The loading bar stays hidden
 * until ShowLoadingBar is called, and UpdateLoadingProgress then drives it with a value from 0 to
 * 100.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UIMatchingItem : MonoBehaviour
    {
        private UISprite rankSprite;
        private UILabel rankLabel;
        private UISprite playerhead;
        private UILabel playername;
        private UISprite carSprite;
        private UISprite carTypeSprite;
        private UISprite skill1Sprite;
        private UISprite skill2Sprite;
        private UIProgressBar loadingbar;
        private UILabel loadingprogress;
        private GameObject hide;
        private GameObject noPlayerObj;
        private GameObject loading;
        private Color backColor;
        /// <summary>
        /// UIMatching looks slots up by this ID; DeInitItem clears m_info but leaves racerid as it
        /// was.
        /// </summary>
        public string racerid;
        /// <summary>
        /// Null means the slot is empty; UIMatching.Init checks it before placing the player's own
        /// info.
        /// </summary>
        [HideInInspector] public MatchedRacerInfo m_info;

        private void Awake()
        {
            rankSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/DwSprite");
            rankLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/DwLabel");
            playerhead = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/touxiang");
            playername = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/name");
            carSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/CarIcon");
            carTypeSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/CarType");
            skill1Sprite = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/Skill1/Skill");
            skill2Sprite = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/Skill2/Skill");
            loadingbar = GameUtility.FindDeepChild<UIProgressBar>(gameObject, "hide/loading/loadingBar");
            loadingprogress = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/loading/loadingprogress");
            hide = GameUtility.FindDeepChild(gameObject, "hide").gameObject;
            noPlayerObj = GameUtility.FindDeepChild(gameObject, "BG/NoPlayerObject").gameObject;
            loading = GameUtility.FindDeepChild(gameObject, "hide/loading").gameObject;
            DeInitItem();
        }

        public void InitItem(MatchedRacerInfo info)
        {
            if (info == null)
            {
                DeInitItem();
                return;
            }
            // Visibility is only switched when the slot is hidden, so refilling an occupied slot
            // skips this step.
            if (!hide.activeSelf)
            {
                hide.SetActive(true);
                noPlayerObj.SetActive(false);
            }
            m_info = info;
            this.racerid = info.strRacerID;
            rankSprite.spriteName = APP.AppConfig.g_pInfo.dwCupStr(info.nPointName);
            rankLabel.text = info.nPointName.ToString();
            Color.TryParseHexString("ffae00ff", out backColor);
            // The player's own slot is found by comparing the racer ID with UserID; its name is
            // shown in yellow, and every other name in white.
            bool isMyself = info.strRacerID == APP.AppConfig.g_pInfo.UserID;
            if (isMyself)
            {
                Color.TryParseHexString("5654a7", out backColor);
                playername.color = Color.yellow;
            }
            else
            {
                Color.TryParseHexString("797AFFFF", out backColor);
                playername.color = Color.white;
            }
            playerhead.spriteName = "c5OL_pp_ttx" + info.content.nRacerIcon;
            playername.text = info.content.strNickName;
            APP.KartInfo kart = APP.AppConfig.g_pInfo.GetKartInfoById(info.content.nKartId);
            carSprite.spriteName = kart.GetResInfo().strResID;
            carTypeSprite.spriteName = string.Format("ty_jb_{0}", kart.strClassId.ToLower());
            // Skill ID 4 blanks the second skill icon, ID 2 blanks the first, and any other ID
            // blanks both, each by setting a single-space sprite name.
            if (info.content.nCurrentSkillId == 4)
            {
                skill2Sprite.spriteName = " ";
            }
            else if (info.content.nCurrentSkillId == 2)
            {
                skill1Sprite.spriteName = " ";
            }
            else
            {
                skill2Sprite.spriteName = " ";
                skill1Sprite.spriteName = " ";
            }
        }

        /// <summary>
        /// Also hides the loading bar, so a slot that is refilled later does not show stale
        /// progress.
        /// </summary>
        private void DeInitItem()
        {
            hide.SetActive(false);
            noPlayerObj.SetActive(true);
            loading.SetActive(false);
            m_info = null;
        }

        /// <summary>
        /// Maps 0 to 100 onto the bar's 0 to 1 range; for example, 45 gives 0.45 and the label
        /// "45%".
        /// </summary>
        public void UpdateLoadingProgress(float progress)
        {
            float percentage = progress / 100;
            loadingbar.value = percentage;
            loadingprogress.text = progress + "%";
        }

        /// <summary>
        /// Shows the loading bar and resets it to 0 before any progress arrives.
        /// </summary>
        public void ShowLoadingBar()
        {
            loading.SetActive(true);
            loadingbar.value = 0;
        }
        public void ShowZhuang(bool isZhuang, string count)
        {
        }
    }
}
