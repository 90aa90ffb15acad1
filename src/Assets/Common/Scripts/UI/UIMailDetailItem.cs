/*
 * Displays one reward slot in a mail detail view. InitItem fills its icon, count label and
 * optional tint. Pressing the slot moves a shared message box onto it and fills that box with the
 * reward's name, count, type text and description, and releasing hides it again.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UIMailDetailItem : MonoBehaviour
    {
        private Color backColor;

        private UISprite icon;
        private UILabel num;
        private UITexture color;

        private string name;
        private int nID;
        private string strDescrption;

        [SerializeField]
        private UIMessageBoxLabelIcon messageBox;

        /// <summary>
        /// Caches child widgets here, so InitItem has to run after Awake.
        /// </summary>
        private void Awake()
        {
            icon = GameUtility.FindDeepChild<UISprite>(this.gameObject, "icon");
            num = GameUtility.FindDeepChild<UILabel>(this.gameObject, "num");
            color = GameUtility.FindDeepChild<UITexture>(this.gameObject, "color");
        }

        public void InitItem(string strname, string spname, int num0, int colornum, int id, string strdescrption,UIMessageBoxLabelIcon box)
        {
            this.messageBox = box;

            this.nID = id;
            this.strDescrption = strdescrption;
            name = strname;

            icon.spriteName = spname;
            num.text = "X" + num0;
            // A negative colornum hides the tint; any other value indexes
            // GlobalManager.Instance.backColorCol, and that entry is parsed as a hex colour.
            if (colornum < 0)
            {
                color.enabled = false;
            }
            else
            {
                Color.TryParseHexString(GlobalManager.Instance.backColorCol[colornum], out backColor);
                color.color = backColor;
                color.enabled = true;
            }
        }

        void OnPress(bool pressed)
        {
            this.messageBox.transform.position = this.transform.position;
            if (pressed)
            {
                this.messageBox.ShowWindow();
                this.messageBox.TitleLabel.text = "邮箱奖励";
                // The name comes first: name "Coin" with count 5 gives "Coin X5".
                this.messageBox.ContextLabel.text = string.Format("{1} {0}", num.text, name);
                this.messageBox.TypeLabel.text = "---" + APP.IKartMaterial.getTypeStringById(this.nID);
                this.messageBox.DestriptionLabel.text = this.strDescrption;
            }
            else
            {
                messageBox.HideWindowDirectly();
            }
        }
    }

}
