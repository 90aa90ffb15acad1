/*
 * Shows the material storehouse as three tabs of 21 cells each, laid out 7 per row in 3 rows.
 * Start creates the 21 cell objects once. FillItem then maps the current tab's slice of the
 * component material list onto them and marks cells past the unlocked count as locked. A cell's
 * global index is its cell index plus curBtnIndex times 21, and the destroy button, the destroy
 * dialog and the info panel all use that formula. Destroy and store-expansion replies arrive
 * through the top bar's successCallBack and refill the current tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using APP;

namespace TinyFrameWork
{
    public class UIRepertory : UIBaseWindow
    {
        private static UIRepertory instance;

        private List<UISprite> btnWarehouseSpri = new List<UISprite>();
        private int curBtnIndex = 0;
        private Transform btnWarehouse0;
        private Transform btnWarehouse1;
        private Transform btnWarehouse2;
        private UISprite chosenBtn0;
        private UISprite chosenBtn1;
        private UISprite chosenBtn2;

        private List<UIWareHouseItem> wareHoseItemList = new List<UIWareHouseItem>();
        private Transform Item;

        /// <summary>
        /// Whole component material list, replaced on each FillItem; each tab shows a 21-entry
        /// slice of it.
        /// </summary>
        private List<IKartMaterial> list = new List<IKartMaterial>();

        private Transform btnDestory;
        private UIButton buttonDestory;
        /// <summary>
        /// Selected cell within the current tab, 0 to 20, or -1 for none.
        /// </summary>
        private int curSelIndex;

        private Transform infoPanel;
        private UILabel lbPinji;
        private UILabel lbName;
        private UILabel lbDescription;
        private UILabel lbLevel;
        private UILabel lbPara1;
        private UILabel lbPara2;
        private UILabel lbPara3;

        public UIRepertory()
        {

        }

        public override void ShowWindow()
        {
            gameObject.SetActive(true);
            // Every show starts on tab 0, both for the highlight and for the refill.
            curBtnIndex = 0;
            StartCoroutine(FillItem(0));
            InitChosenBtn(0);

            UITopBar.Instance.successCallBack = OnSuccess;
        }

        public static UIRepertory Instance
        {
            get
            {
                return instance;
            }
        }

        public override void InitWindowOnAwake()
        {
            instance = this;
            windowID = WindowID.WindowID_Repertory;
            base.InitWindowOnAwake();

            InitWindowData();

            Item = GameUtility.FindDeepChild(gameObject, "Item");

            btnWarehouse0 = GameUtility.FindDeepChild(gameObject, "btnWarehouse0");
            UIEventListener.Get(btnWarehouse0.gameObject).onClick = delegate(GameObject go)
            {
                curBtnIndex = 0;
                UpdateChosenBtn(curBtnIndex);
            };

            btnWarehouse1 = GameUtility.FindDeepChild(gameObject, "btnWarehouse1");
            UIEventListener.Get(btnWarehouse1.gameObject).onClick = delegate(GameObject go)
            {
                curBtnIndex = 1;
                UpdateChosenBtn(curBtnIndex);

            };

            btnWarehouse2 = GameUtility.FindDeepChild(gameObject, "btnWarehouse2");
            UIEventListener.Get(btnWarehouse2.gameObject).onClick = delegate(GameObject go)
            {
                curBtnIndex = 2;
                UpdateChosenBtn(curBtnIndex);
            };


            btnDestory = GameUtility.FindDeepChild(gameObject, "btnDestory");
            buttonDestory = btnDestory.GetComponent<UIButton>();
            UIEventListener.Get(btnDestory.gameObject).onClick = delegate (GameObject go)
            {
                // Destroys only when a cell is selected and that cell holds a material; for
                // example, tab 1, cell 4 needs a list.Count of at least 26.
                if (curSelIndex >= 0 && curSelIndex+curBtnIndex*21 <= list.Count-1)
                    ShowDestoryWindow(curSelIndex);
            };

            chosenBtn0 = GameUtility.FindDeepChild<UISprite>(gameObject, "btnWarehouse0/chosen");
            chosenBtn1 = GameUtility.FindDeepChild<UISprite>(gameObject, "btnWarehouse1/chosen");
            chosenBtn2 = GameUtility.FindDeepChild<UISprite>(gameObject, "btnWarehouse2/chosen");
            btnWarehouseSpri.Add(chosenBtn0);
            btnWarehouseSpri.Add(chosenBtn1);
            btnWarehouseSpri.Add(chosenBtn2);

            InitChosenBtn(0);

            infoPanel = GameUtility.FindDeepChild(gameObject, "intropanel");
            lbPinji = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/pinji-Label");
            lbName = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/name-Label");
            lbDescription = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/intro-Label");

            lbLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/dengji2-Label");
            lbPara1 = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/speed2-Label ");
            lbPara2 = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/time2-Label");
            lbPara3 = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/miaoshu2-Label");

            // The info panel is moved under the normal-window root with its scale reset, so the
            // localPosition set in ShowInfoPanel is in that root's space.
            infoPanel.transform.parent = UIManager.GetInstance().UINormalWindowRoot;
            infoPanel.transform.localScale = Vector3.one;
            infoPanel.gameObject.SetActive(false);

		}
		
		void Start() 
		{
			// Creates 21 cells; cell i goes to row i/7 and column i mod 7, so cell 9 sits at row
			// 1, column 2, with x = -520 + 2*170 = -180 and y = 135 - 150 = -15.
			for (int i = 0; i<= 20; i++)
            {
				int rowNum = i / 7;

                GameObject tempObject = (GameObject)Instantiate(BundleManager.LoadPrefab("warehouseItem", "uiprefab")) as GameObject;
				tempObject.transform.parent = Item;
                tempObject.transform.localScale = Vector3.one;
				tempObject.transform.localPosition = new Vector3(-520 + (i-rowNum*7)*170, 135 - rowNum * 150, 0);


				UIWareHouseItem uiWareHouseItem = tempObject.GetComponent<UIWareHouseItem>();
                wareHoseItemList.Add(uiWareHouseItem);           
			}
		}

        IEnumerator FillItem(int warenum)
        {
            yield return new WaitForEndOfFrame();

            list = AppConfig.g_pInfo.GetMaterialLst(KMType.Component);
            int unlockNum = AppConfig.g_pInfo.GetStoreUnlockCellCnt();
            // Unlocked cells on this tab; for example, 30 unlocked cells give 21 on tab 0, 9 on
            // tab 1 and 0 on tab 2.
            int unlockCount = Mathf.Clamp(unlockNum - warenum * 21, 0, 21);

            // Materials on this tab, clamped the same way; for example, 25 materials give 21 on
            // tab 0 and 4 on tab 1.
            int conCount = Mathf.Clamp(list.Count - warenum * 21,0,21);

            // An unlocked cell shows a material while one remains and is empty after that; cells
            // from unlockCount on are drawn locked, so a material that falls on a locked cell is
            // not shown.
            for (int i = 0; i < unlockCount; i++)
            {     
                if (i < conCount)
                {
                    IKartMaterial mat = list[i + warenum * 21];
                    int level, smalltype, framework, nStartCnt, nQuality;
                    mat.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);
                    ResInfo info = mat.GetResInfo();

                    wareHoseItemList[i].InitItem(i, false, false, nQuality, info.strResID, framework);

                }
                else
                {
                    wareHoseItemList[i].InitItem(i, false, true, 0, string.Empty, 0);
                }
            }
            for (int i = unlockCount; i < wareHoseItemList.Count; i++)
            {
                wareHoseItemList[i].InitItem(i, true, false, 0, string.Empty, 0);
            }

            // Clears the selection. UpdateChosenItem(-1) removes every highlight but then enables
            // the destroy button again, so the selection check in the destroy click handler is
            // what stops a destroy with nothing chosen.
            curSelIndex = -1;
            btnDestory.GetComponent<UIButton>().enabled = false;
            UpdateChosenItem(-1);
        }

        private void InitChosenBtn(int btnid)
        {
            // Only the chosen tab's "chosen" sprite is enabled; a btnid outside 0 to 2 disables
            // all three.
            for (int i = 0; i <= 2; i++)
            {
                if (i == btnid)
                {
                    btnWarehouseSpri[i].enabled = true;
                }
                else
                {
                    btnWarehouseSpri[i].enabled = false;
                }
            }            
        }


        private void UpdateChosenBtn(int btnid)
        {
            InitChosenBtn(btnid);
            StartCoroutine(FillItem(btnid));
        }

        public void UpdateChosenItem(int index)
        {
            // Highlights only the cell at index; -1, or any index outside 0 to 20, leaves no cell
            // highlighted.
            for( int i = 0; i < wareHoseItemList.Count ;i++ )
            {
                if( i == index)
                {
                    wareHoseItemList[i].UpdateChosenState(true);
                }
                else
                {
                    wareHoseItemList[i].UpdateChosenState(false);
                }
            }
            curSelIndex = index;
            btnDestory.GetComponent<UIButton>().enabled = true;
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            windowData.showMode = UIWindowShowMode.HideOther;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.None;
        }

        private void ShowDestoryWindow(int index)
        {
            // The index here is built from the argument, but the confirm delegate recomputes it
            // from curSelIndex and curBtnIndex when it is pressed.
            IKartMaterial mat = list[index + curBtnIndex*21];
            ResInfo info = mat.GetResInfo();
            int level, smalltype, framework, nStartCnt, nQuality;
            mat.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);
            
            // The item name is wrapped in NGUI color markup using the quality's text color. Cancel
            // only closes the box; confirm sends DestroyMaterial and closes it, and the refill
            // follows from OnSuccess.
            UIDestoryItemBox destoryWindow = UIManager.GetInstance().ShowMessageBoxWithIcon(WindowID.WindowID_UIDestoryItemBox, info.strResID, string.Format("确定销毁[" + GlobalManager.Instance.backColorColTxt[nQuality] + "]{0}[-]？", info.strName),
                  delegate(GameObject obj)
                  {
                      UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UIDestoryItemBox);
                  },
                  delegate(GameObject obj)
                  {
                      NetConnection.g_pInstance.DestroyMaterial(list[curSelIndex + curBtnIndex*21]);
                      UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UIDestoryItemBox);
                  }) as UIDestoryItemBox;

            destoryWindow.SetBackColor(nQuality);
        }

        public void ShowInfoPanel(int index)
        {            
            IKartMaterial mat = list[index+curBtnIndex*21];
            ResInfo info = mat.GetResInfo();
            KartAttribute attrib = mat.GetAttribute(0);

            int level,smalltype,framework,nStartCnt,nQuality;
            mat.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);

            // Shows the level in brackets, then the four stats with one decimal and a unit.
            lbPinji.text = "[" + level + "级]";
            lbName.text = info.strName; 
            lbDescription.text = info.strDescription;

            lbLevel.text = string.Format("{0:N1}km", attrib.MaxSpeed_Dsp);
            lbPara1.text = string.Format("{0:N1}M/s²", attrib.AcclSpeed_Dsp);
            lbPara2.text = string.Format("{0:N1}Nm", attrib.TurnSpeed_Dsp);
            lbPara3.text = string.Format("{0:N1}Nos", attrib.RushSpeed_Dsp);

          
            // Places the panel next to the cell: x = -340 + column*170, moved 350 further left for
            // columns 5 and 6, and y = 245 - row*150. For example, cell 12 is row 1, column 5,
            // giving x = 160 and y = 95; cell 3 gives x = 170 and y = 245.
            int rowNum = index / 7;  
            infoPanel.gameObject.SetActive(true);
            int para = index - rowNum * 7;
            int x;
            if(para > 4)
            {
                x = -340 + para * 170 - 350;
            }else
            {
                x = -340 + para * 170;
            }
            int y = 245 - rowNum * 150;            
            infoPanel.localPosition = new Vector3(x, y, 0);
        }

        public void HideInfoPanel()
        {
            infoPanel.gameObject.SetActive(false);
        }
        private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
        {
            // Refills regardless of bOk, so the tab shows whatever the material list holds after
            // the reply.
            if ( cmd == NetUpdateUICmd.Cmd_DestroyMaterial || cmd == NetUpdateUICmd.Cmd_ExpandStore_Cnt)
            {
                StartCoroutine(FillItem(curBtnIndex));
            }
        }

        public override void HideWindow(System.Action action = null)
        {
            base.HideWindow(action);

            // Stops top-bar replies from reaching this window.
            UITopBar.Instance.successCallBack = null;
        }
    }
}
