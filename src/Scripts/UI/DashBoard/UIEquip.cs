/*
 * Lets the player swap the part in one slot of the selected kart for a spare from the inventory.
 * After the window is shown, SetComponentType fills in the current part and a grid of spares, with
 * the first one preselected. Clicks move the selection, and the equip button sends AssembleKart
 * with the slot's part, the chosen spare and the kart. The reply comes through the top bar's
 * successCallBack, which is set in ShowWindow and cleared in HideWindow; on success it returns to
 * the previous window.
 */
using UnityEngine;
using System.Collections.Generic;
using APP;

namespace TinyFrameWork
{
    /// <summary>
    /// 部件装配：选中赛车某个槽位上的部件，和仓库里这个槽位的空闲部件；装上选中的一个，原来的卸下
    /// </summary>
    public class UIEquip : UIBaseWindow
    {
        private static UIEquip instance;

        private ComponentType componentType;
        /// <summary>
        /// list holds the spares and itemList their grid entries at the same indices; curSelIndex
        /// picks in both, and -1 means none.
        /// </summary>
        private List<IKartMaterial> list = new List<IKartMaterial>();
        private List<UIItem> itemList = new List<UIItem>();
        private int curSelIndex = -1;

        private UILabel lbSlot;
        private UIItem curItem;
        private Transform grid;
        private UILabel lbEmpty;

        public static UIEquip Instance
        {
            get
            {
                return instance;
            }
        }

        public override void InitWindowOnAwake()
        {
            instance = this;
            windowID = WindowID.WindowID_UIEquip;
            base.InitWindowOnAwake();

            InitWindowData();

            lbSlot = GameUtility.FindDeepChild<UILabel>(gameObject, "slot-Label");
            curItem = GameUtility.FindDeepChild<UIItem>(gameObject, "curItem");
            grid = GameUtility.FindDeepChild(gameObject, "scrollview/Grid");
            lbEmpty = GameUtility.FindDeepChild<UILabel>(gameObject, "empty-Label");

            UIEventListener.Get(GameUtility.FindDeepChild(gameObject, "btnEquip").gameObject).onClick = delegate(GameObject go)
            {
                EquipConponent();
            };
            UIEventListener.Get(GameUtility.FindDeepChild(gameObject, "btnClose").gameObject).onClick = delegate(GameObject go)
            {
                UIManager.GetInstance().ReturnWindow();
            };
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            windowData.showMode = UIWindowShowMode.HideOther;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.None;
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            // The top bar keeps one callback, so this replaces any other window's; without it the
            // assemble reply would not reach OnSuccess.
            UITopBar.Instance.successCallBack = OnSuccess;
        }

        public override void HideWindow(System.Action action = null)
        {
            base.HideWindow(action);
            // Cleared so that replies arriving after the window closes no longer run OnSuccess.
            UITopBar.Instance.successCallBack = null;
        }

        //打开窗口之后由调用者设置槽位
        public void SetComponentType(ComponentType type)
        {
            componentType = type;
            FillItem();
        }

        private void FillItem()
        {
            lbSlot.text = GlobalManager.Instance.Component[(int)componentType];
            // The same int is the slot's index here and in the Component name list above; an empty
            // slot gives ToItem null.
            curItem.InitData(ToItem(AppConfig.g_pInfo.GetSelectedKartInfo().GetComponentBySlotIndex((int)componentType)));

            // Old entries are unparented before Destroy, which Unity defers to the end of the
            // frame, so Reposition below lays out only the new ones.
            foreach (UIItem item in itemList)
            {
                item.transform.parent = null;
                Destroy(item.gameObject);
            }
            itemList.Clear();

            // Spares are fetched by slot index plus one, so slot 0 asks for list 1.
            list = AppConfig.g_pInfo.GetComponentLst((int)componentType + 1);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go = Instantiate(BundleManager.LoadPrefab("NewUIEquipItem", "anewuiprefab")) as GameObject;
                go.transform.parent = grid;
                go.transform.localScale = Vector3.one;
                UIItem item = go.GetComponent<UIItem>();
                item.InitData(ToItem(list[i]));
                UIEventListener.Get(go).onClick = OnClickItem;
                itemList.Add(item);
            }
            grid.GetComponent<UIGrid>().Reposition();

            lbEmpty.enabled = list.Count == 0;
            // With no spares, the empty label shows and the selection is -1, so equipping only
            // shows a toast; otherwise the first spare starts chosen.
            UpdateChosenItem(list.Count > 0 ? 0 : -1);
        }

        private static Item ToItem(IKartMaterial pMaterial)
        {
            if (pMaterial == null)
            {
                return null;
            }
            ResInfo info = pMaterial.GetResInfo();
            Item item = new Item();
            item.labelName = info.strName;
            item.iconName = info.strResID;
            return item;
        }

        private void OnClickItem(GameObject go)
        {
            UpdateChosenItem(itemList.IndexOf(go.GetComponent<UIItem>()));
        }

        private void UpdateChosenItem(int index)
        {
            curSelIndex = index;
            for (int i = 0; i < itemList.Count; i++)
            {
                // Only the entry at index has its chosen sprite on; -1 turns them all off.
                GameUtility.FindDeepChild<UISprite>(itemList[i].gameObject, "chosen").enabled = i == index;
            }
        }

        //把选中的部件装到选中的赛车上，换下这个槽位原来的部件
        public void EquipConponent()
        {
            if (curSelIndex < 0)
            {
                UIToast.Instance.SetText("没有可装配的部件！");
                return;
            }
            KartInfo info = AppConfig.g_pInfo.GetSelectedKartInfo();
            UIConnectionWaiting.Instance.Show("EquipConponent");
            // The request sends the part now in the slot first, then the chosen spare.
            NetConnection.g_pInstance.AssembleKart(info.GetComponentBySlotIndex((int)componentType), list[curSelIndex], info);
        }

        private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
        {
            // Other commands pass through untouched; on a failed assemble the window stays open so
            // the player can try again.
            if (cmd == NetUpdateUICmd.Cmd_AssembleKart_Kart)
            {
                UIConnectionWaiting.Instance.Hide("UIEquip OnSuccess");
                if (bOk)
                {
                    UIManager.GetInstance().ReturnWindow();
                }
                else
                {
                    UIToast.Instance.SetText("装配失败，请重试！");
                }
            }
        }
    }
}
