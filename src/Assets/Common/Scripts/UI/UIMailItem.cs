/*
 * Runs one row of a mail list. Awake caches its widgets and routes clicks on its background to
 * UIMail.setMessageDetailMessage along with this row and its EmailData. InitItem sets the
 * read/unread icons, red dot, labels and index from the caller's values. successTake switches the
 * row to its opened, dot-free state and marks the EmailData fetched. The selection highlight
 * starts hidden and is toggled by setChoiceState.
 */
using APP;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIMailItem : MonoBehaviour
    {
        private UISprite iconlook;
        private UISprite iconunlook;
        private UISprite reddot;
        private Transform bg;
        private GameObject choiceSprite;
        private UILabel lbType, lbName, lbTime;

        public int index;

        private EmailData _emailData;
        private UIMail _uiMail;

        private void Awake()
        {
            this.bg = GameUtility.FindDeepChild(this.gameObject, "bg/BG");
            this.choiceSprite = GameUtility.FindDeepChild(this.gameObject, "bg/choiceSprite").gameObject;
            this.choiceSprite.SetActive(false);
            UIEventListener.Get(this.bg.gameObject).onClick = delegate (GameObject a)
            {
                // Clicks that arrive before InitItem has supplied a UIMail are ignored.
                if (this._uiMail != null)
                {
                    this._uiMail.setMessageDetailMessage(this._emailData, this);
                }
            };
            iconlook = GameUtility.FindDeepChild<UISprite>(this.gameObject, "iconlook");
            iconunlook = GameUtility.FindDeepChild<UISprite>(this.gameObject, "iconunlook");
            reddot = GameUtility.FindDeepChild<UISprite>(this.gameObject, "dot");
            lbType = GameUtility.FindDeepChild<UILabel>(this.gameObject, "type-Label");
            lbName = GameUtility.FindDeepChild<UILabel>(this.gameObject, "name-Label");
            lbTime = GameUtility.FindDeepChild<UILabel>(this.gameObject, "time-Label");
        }

        /// <summary>
        /// 邮件领取成功后改变状态
        /// </summary>
        public void successTake()
        {
            iconlook.enabled = true;
            iconunlook.enabled = false;
            reddot.enabled = false;

            // The icons change before the data is marked, and this relies on InitItem having set
            // _emailData first.
            this._emailData.setFatched();
        }

        public void setChoiceState(bool state)
        {
            this.choiceSprite.SetActive(state);
        }

        public void InitItem(bool isneedlingqu, bool islook, bool islingqu, string type, string name, int i, string time, EmailData emailData, UIMail uiMail)
        {
            _emailData = emailData;
            _uiMail = uiMail;

            // When isneedlingqu is set, the red dot stays until islingqu is true, even for a mail
            // already looked at; otherwise the dot only marks an unlooked mail. For example,
            // isneedlingqu true, islook true and islingqu false shows the opened icon together
            // with the dot.
            if (isneedlingqu)
            {
                if (islingqu)
                {
                    this.iconlook.enabled = true;
                    this.iconunlook.enabled = false;
                    this.reddot.enabled = false;
                }
                else
                {
                    if (islook)
                    {
                        this.iconlook.enabled = true;
                        this.iconunlook.enabled = false;
                    }
                    else
                    {
                        this.iconlook.enabled = false;
                        this.iconunlook.enabled = true;
                    }
                    this.reddot.enabled = true;
                }
            }
            else
            {
                if (islook)
                {
                    this.iconlook.enabled = true;
                    this.iconunlook.enabled = false;
                    this.reddot.enabled = false;
                }
                else
                {
                    this.iconlook.enabled = false;
                    this.iconunlook.enabled = true;
                    this.reddot.enabled = true;
                }
            }

            lbType.text = "[" + type + "]";
            lbName.text = name;
            // time is parsed with DateTime.Parse under the current culture and reduced to its date
            // part in yyyy-MM-dd form, dropping the time of day; text it cannot parse throws
            // FormatException.
            lbTime.text = System.DateTime.Parse(time).ToString("yyyy-MM-dd");
            index = i;
        }

        public void SetScrollView(UIScrollView s)
        {
            // Lets drags that start on the row background scroll s, and requires a
            // UIDragScrollView on that background object.
            this.bg.gameObject.GetComponent<UIDragScrollView>().scrollView = s;
        }
    }

}
