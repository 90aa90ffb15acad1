/*
 * Drives one slot in the material warehouse grid, which can be empty, locked or holding an item.
 * Awake finds the child widgets and subscribes ClickItem to the button's press events, and
 * OnDestroy removes that subscription. InitItem sets the slot's state and index. Press events then
 * call UIRepertory.Instance with that index: press down shows the info panel, release selects the
 * slot, and release on a locked slot offers a paid unlock.
 */
using UnityEngine;
using APP;

namespace TinyFrameWork
{
    public class UIWareHouseItem : MonoBehaviour
    {
        int index;
        public bool isLock;
        UISprite icon;
        UISprite chosen;
        GameObject btn;
        UITexture spColor;
        Color color;
        bool isblank;
        UILabel lbFrameWork;

        void Awake()
        {
            // Slots count as locked until InitItem supplies the real state.
            isLock = true;
            icon = GameUtility.FindDeepChild<UISprite>(gameObject, "icon");
            chosen = GameUtility.FindDeepChild<UISprite>(gameObject, "chosen");
            btn = GameUtility.FindDeepChild(gameObject, "Button").gameObject;
            UIEventListener.Get(btn).onPress += ClickItem;
            spColor = GameUtility.FindDeepChild<UITexture>(gameObject, "color");
            lbFrameWork = GameUtility.FindDeepChild<UILabel>(gameObject, "framework");
        }

        public void InitItem(int i, bool islock, bool isoucpy, int sejie,string iconname,int framework)
        {           
            isLock = islock;
            index = i;
            // isoucpy is checked before islock. Such a slot shows no icon, colour or framework
            // text, and it is marked blank so that press down opens no info panel.
            if (isoucpy)
            {
                isblank = isoucpy;
                icon.enabled = false;
                spColor.enabled = false;
                lbFrameWork.text = string.Empty;
            }
            else if (islock)
            {
                icon.enabled = true;    
                icon.spriteName = "C5OL_CangKu_Suo";
                spColor.enabled = false;
                lbFrameWork.enabled = false;

            }
            else
            {
               icon.enabled = true;
               icon.spriteName=iconname;
               spColor.enabled = true;
               
               // sejie picks the background colour from one palette here, and the text colour for
               // the framework label from the other.
               Color.TryParseHexString(GlobalManager.Instance.backColorCol[sejie], out color);
               spColor.color = color;
               lbFrameWork.enabled = true;
               if (framework != 0)
               {
                   Color.TryParseHexString(GlobalManager.Instance.backColorColTxt[sejie], out color);
                   lbFrameWork.color = color;
                   lbFrameWork.text = "+"+framework;
               }
               else
               {
                   lbFrameWork.text = string.Empty;
               }
              isblank = false;
            }
        }

        public void UpdateChosenState(bool ischosen)
        {
            if (ischosen)
            {
                chosen.enabled = true;
            }
            else
            {
                chosen.enabled = false;
            }
        }

        /// <summary>
        /// Press down on an unlocked, non-blank slot opens the info panel. Release on any unlocked
        /// slot, blank or not, selects it and closes the panel.
        /// </summary>
        void ClickItem(GameObject o, bool ispress)
        {

            if (ispress)
            {

                if (!isLock)
                {
                    if (!isblank)
                    {
                        UIRepertory.Instance.ShowInfoPanel(index);
                    }
                 
                }



            }
            else
            {
                if (!isLock)
                {
                    UIRepertory.Instance.UpdateChosenItem(index);
                    UIRepertory.Instance.HideInfoPanel();
                }
                else
                {
                    // Release on a locked slot first checks for 5 diamonds, and the confirm box
                    // opens only when that check passes. Confirming requests one more store slot
                    // and closes the box.
                    if (NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Diamond, 5), "ExpandMaterialStore", string.Empty, 0))
                    {
                        UIManager.GetInstance().ShowMessageBox("是否花费5钻石解锁该仓库位？", string.Empty, WindowID.WindowID_UICommonMessageBox, "确定", (a) =>
                        {
                             NetConnection.g_pInstance.ExpandMaterialStore(1);
                             UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UICommonMessageBox);
                        }
                       );
                    }
                }
            }
           
        }
        void OnDestroy()
        {
            // Removing the handler keeps the listener from calling ClickItem on a destroyed item.
            UIEventListener.Get(btn).onPress -= ClickItem;
        }
    }
}
