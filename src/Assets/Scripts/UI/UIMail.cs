/*
 * Lists the player's mail from AppConfig in a scrolling grid. The selected mail's sender, title,
 * text and reward items appear on the right side, with a button that claims the rewards.
 * ShowWindow runs FillItem, which clears the old rows, waits a frame, rebuilds one row per mail
 * and selects the first through setMessageDetailMessage. setMessageDetailMessage tracks the
 * selection in choiceMailItem and rebinds the claim button to that mail. The claim reply arrives
 * at OnSuccess through the top bar's successCallBack and updates the selected row; hiding the
 * window saves the read flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using APP;

namespace TinyFrameWork
{
    public class UIMail : UIBaseWindow
    {
        /// <summary>
        /// Assigned in InitWindowOnAwake, so Instance returns it once the window has woken.
        /// </summary>
        private static UIMail instance;
        public static UIMail Instance
        {
            get
            {
                return instance;
            }
        }
        private Transform itemsGrid;

        private UILabel rightSenderLabel;
        private UILabel rightTitleLabel;
        private UILabel rightContentLabel;
        private UITexture getedTexture;
        private Transform rightRewardGrid;
        private UIScrollView rightRewardScrollView;
        private Transform rightButtonTransform;
        private UIScrollView scrollView;
        /// <summary>
        /// The row whose mail is shown on the right; claim replies in OnSuccess are applied to it.
        /// </summary>
        private UIMailItem choiceMailItem;
        private GameObject coverGameObject;

        /// <summary>
        /// Kept in the same order as the rows, so a row index from FillItem indexes this list
        /// directly in ShowMailDetail.
        /// </summary>
        private List<EmailData> emaiList;
        /// <summary>
        /// The row components built by FillItem; the list is emptied at the start of each rebuild.
        /// </summary>
        private List<UIMailItem> mailItemList = new List<UIMailItem>();

        /// <summary>
        /// Passed to every reward item, so all of them share one info panel.
        /// </summary>
        private UIMessageBoxLabelIcon messageBox;

        public override void ShowWindow()
        {
            gameObject.SetActive(true);
            Core.PlayAlphaAnimation(transform.gameObject);
            // Points the top bar's reply callback at this window, so claim results reach
            // OnSuccess.
            TinyFrameWork.UITopBar.Instance.successCallBack = OnSuccess;
            // Runs as a coroutine because the rebuild waits a frame between destroying the old
            // rows and creating new ones.
            StartCoroutine(FillItem());
        }

        public override void InitWindowOnAwake()
        {
            instance = this;
			windowID = WindowID.WindowID_UIMail;
            base.InitWindowOnAwake();
            InitWindowData();
            itemsGrid = GameUtility.FindDeepChild(gameObject, "scrollview/Grid");
            scrollView = GameUtility.FindDeepChild<UIScrollView>(gameObject, "scrollview");
            rightSenderLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Right/sender_Label");
            rightTitleLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Right/titleLabel");
            rightContentLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Right/contentLabel");
            rightRewardGrid = GameUtility.FindDeepChild(gameObject, "Right/content/grid");
            getedTexture = GameUtility.FindDeepChild<UITexture>(gameObject, "GetedTexture");
            rightRewardScrollView = GameUtility.FindDeepChild<UIScrollView>(gameObject, "Right/content");
            rightButtonTransform = GameUtility.FindDeepChild(gameObject, "Right/btnLingqu");
            coverGameObject = GameUtility.FindDeepChild(gameObject, "Cover").gameObject;
            messageBox = GameUtility.FindDeepChild<UIMessageBoxLabelIcon>(gameObject, "Sign_Info_Panel");

            // The right side starts empty, and the claim button stays hidden until a mail is
            // selected.
            rightSenderLabel.text = string.Empty;
            rightTitleLabel.text = string.Empty;
            rightContentLabel.text = string.Empty;
            rightButtonTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows one mail on the right: it moves the selection highlight, fills the labels, marks
        /// the mail read, rebuilds the reward items and rebinds the claim button. Callers must pass
        /// the row that shows emailData, because that row is re-initialized from this mail at the
        /// end.
        /// </summary>
        public void setMessageDetailMessage(EmailData emailData, UIMailItem uiMialItem)
        {
            // Null only before the first selection.
            if (choiceMailItem != null)
            {
                choiceMailItem.setChoiceState(false);
            }
            choiceMailItem = uiMialItem;
            choiceMailItem.setChoiceState(true);
            rightSenderLabel.text = "[发件人] " + emailData.strSender;
            rightTitleLabel.text = "[标题] " + emailData.strTitle;
            rightContentLabel.text = emailData.strDescription;
            // Marked read here, before the row is refreshed at the end of this method, so the row
            // shows the read state.
            emailData.SetRead();
            int pCount = rightRewardGrid.childCount;
            // Clears the previous mail's reward items before this mail's are added.
            for (int i = 0; i < pCount; i++)
            {
                Destroy(rightRewardGrid.GetChild(i).gameObject);
            }
            if (emailData.pReWards != null)
            {
                ResInfo thresResInfo;
                // The reward item prefab is loaded once per call and instantiated once for each
                // reward.
                Object uiMailRewardGameObject = BundleManager.LoadPrefab("newUIMailRewardsitem", "anewuiprefab");
                for (int mailRewardItemIndex = 0; mailRewardItemIndex < emailData.pReWards.Length; mailRewardItemIndex++)
                {
                    IDCntPair pair = emailData.pReWards[mailRewardItemIndex];
                    // This local holds the spawned reward item and hides the static instance field
                    // inside the loop.
                    GameObject instance = Instantiate(uiMailRewardGameObject) as GameObject;
                    instance.transform.parent = rightRewardGrid;
                    instance.transform.localPosition = Vector3.zero;
                    instance.transform.localScale = Vector3.one;
                    // pair is passed by ref, so the count check after the switch sees any value
                    // GetRewardDetial writes back. The returned type decides how the item is
                    // filled.
                    switch (emailData.GetRewardDetial(ref pair, out thresResInfo))
                    {
                        case KMType.Money:
                            // Cash gets no icon name and is filled only for counts of zero or
                            // more. Coin and diamond get fixed icon names.
                            if (pair.nID == IKartMaterial.PrefabTypeID_Cash)
                            {
                                if (pair.nCnt >= 0)
                                {
                                    instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, string.Empty, pair.nCnt, -1, pair.nID, thresResInfo.strDescription, messageBox);
                                }
                            }
                            else if (emailData.pReWards[mailRewardItemIndex].nID == IKartMaterial.PrefabTypeID_Coin)
                            {
                                instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, "Jinbi", pair.nCnt, -1, pair.nID, thresResInfo.strDescription, messageBox);
                            }
                            else if (emailData.pReWards[mailRewardItemIndex].nID == IKartMaterial.PrefabTypeID_Diamond)
                            {
                                instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, "ZuanShi", pair.nCnt, -1, pair.nID, thresResInfo.strDescription, messageBox);
                            }
                            break;
                        // Component and Partment read a wear value from a material template built
                        // from the ID and pass it to the item; every other type passes -1 there.
                        case KMType.Component:
                            if (thresResInfo != null)
                            {
                                IKartMaterial kartMaterial = AppConfig.g_pInfo.CreateMaterialTemplate(pair.nID);
                                int thresMapID; int thresColorType; int thresLevel; int thresStar; int thresWear;
                                kartMaterial.GetIntFlg(out thresMapID, out thresColorType, out thresLevel, out thresStar, out thresWear);
                                instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, thresResInfo.strResID, pair.nCnt, thresWear, pair.nID, thresResInfo.strDescription, messageBox);
                            }
                            break;

                        case KMType.Partment:
                            if (thresResInfo != null)
                            {
                                IKartMaterial kartMaterial = AppConfig.g_pInfo.CreateMaterialTemplate(pair.nID);
                                int thresMapID; int thresColorType; int thresLevel; int thresStar; int thresWear;
                                kartMaterial.GetIntFlg(out thresMapID, out thresColorType, out thresLevel, out thresStar, out thresWear);
                                instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, thresResInfo.strResID, pair.nCnt, thresWear, pair.nID, thresResInfo.strDescription, messageBox);
                            }
                            break;
                        case KMType.KartPrint:
                            if (thresResInfo != null)
                            {
                                instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, thresResInfo.strResID, pair.nCnt, -1, pair.nID, thresResInfo.strDescription, messageBox);
                            }
                            break;
                        case KMType.SkillPrint:
                            // Skill prints always use one fixed icon name, and karts pass an empty
                            // one.
                            instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, "c5ol_jinengshu", pair.nCnt, -1, pair.nID, thresResInfo.strDescription, messageBox);
                            break;
                        case KMType.Kart:
                            instance.GetComponent<UIMailDetailItem>().InitItem(thresResInfo.strName, string.Empty, pair.nCnt, -1, pair.nID, thresResInfo.strDescription, messageBox);
                            break;


                    }
                    // Items with a count of zero or less are still created but then deactivated;
                    // for example, a pair with nCnt 0 produces a hidden item.
                    if (pair.nCnt <= 0)
                    {
                        instance.gameObject.SetActive(false);
                    }

                }
                // Re-enables the grid component after its children have changed.
                rightRewardGrid.GetComponent<UIGrid>().enabled = true;
            }
            // Assigning onClick replaces the previous handler, so the button claims only the mail
            // shown now. The waiting overlay stays up until OnSuccess hides it.
            UIEventListener.Get(rightButtonTransform.gameObject).onClick = ( GameObject a ) => {
                UIConnectionWaiting.Instance.Show("UIEventListener.Get(rightButtonTransform.gameObject)");
                NetConnection.g_pInstance.FetchEmlReward(emailData);
            };

            // The claim button shows only for an unfetched mail and the claimed texture only for a
            // fetched one, never both.
            rightButtonTransform.gameObject.SetActive(!emailData.IsFetched());
            getedTexture.gameObject.SetActive(emailData.IsFetched());

            // Re-initializes the selected row with its existing index and the mail's updated read
            // and fetched flags.
            choiceMailItem.InitItem(emailData.pReWards != null, emailData.IsRead(), emailData.IsFetched(),"系统",emailData.strTitle,choiceMailItem.index,emailData.strTime,emailData,this);
        }

        /// <summary>
        /// Rebuilds every mail row from the current email list.
        /// </summary>
        IEnumerator FillItem()
        {
            int count = mailItemList.Count;
            // The cover shows when the list is null or empty.
            if (AppConfig.g_pInfo.GetEmailLst() == null || AppConfig.g_pInfo.GetEmailLst().Count == 0)
            {
                coverGameObject.SetActive(true);
            }
            else
            {
                coverGameObject.SetActive(false);
            }

            // Removing the first element count times empties the list; for example, 3 rows take 3
            // removals.
            for (int i = 0; i < count; i++)
            {
                mailItemList.Remove(mailItemList[0]);
            }
            count = itemsGrid.childCount;
            for (int i = 0; i < count; i++)
            {
                // Destroy takes effect at the end of the frame, so the old rows are still children
                // of the grid until the wait below.
                Destroy((itemsGrid.GetChild(i).gameObject));
            }
            // Waits until the destroyed rows are gone before the new rows are parented to the
            // grid.
            yield return new WaitForEndOfFrame();
            emaiList = AppConfig.g_pInfo.GetEmailLst();
            if (emaiList != null)
            {
                Object newUiMailItemGameObject = BundleManager.LoadPrefab("NewUIMailItem", "anewuiprefab");
                for (int i = 0; i < emaiList.Count; i++)
                {
                    GameObject obj = (GameObject)Instantiate(newUiMailItemGameObject);
                    obj.transform.parent = itemsGrid;
                    obj.transform.localScale = Vector3.one;
                    UIMailItem mailItem = obj.GetComponent<UIMailItem>();
                    mailItemList.Add(mailItem);
                    mailItem.SetScrollView(scrollView);
                    EmailData data = emaiList[i];
                    // Each row gets three flags: rewards attached, rewards fetched, and mail read.
                    bool isneedlingqu;
                    if (data.pReWards != null)
                    {
                        isneedlingqu = true;
                    }
                    else
                    {
                        isneedlingqu = false;
                    }
                    bool islingqu;
                    if (data.IsFetched())
                    {
                        islingqu = true;
                    }
                    else
                    {
                        islingqu = false;
                    }
                    bool islook;
                    if (data.IsRead())
                    {
                        islook = true;
                    }
                    else
                    {
                        islook = false;
                    }
                    // The row index i equals the mail's position in emaiList.
                    mailItem.InitItem(isneedlingqu, islook, islingqu, "系统", data.strTitle, i, data.strTime, data, this);
                    // The first row is selected and shown, and setMessageDetailMessage also marks
                    // that mail read.
                    if (i == 0)
                    {
                        mailItem.setChoiceState(true);
                        setMessageDetailMessage(data, mailItem);
                    }
                }
                itemsGrid.GetComponent<UIGrid>().enabled = true;
            }
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            windowData.showMode = UIWindowShowMode.HideOther;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.None;
        }

        public override void HideWindow(System.Action action = null)
        {
            base.HideWindow(action);
            TinyFrameWork.UITopBar.Instance.successCallBack = OnSuccess;
            // Persists the read flags that SetRead set while the window was open.
            AppConfig.g_pInfo.SaveEmailRead();
        }

        /// <summary>
        /// i is a row index, which matches the emaiList positions because FillItem builds rows in
        /// list order.
        /// </summary>
        public void ShowMailDetail(int i)
        {
            UIMailDetail window = (UIMailDetail)UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIMailDetail);
            window.SetEmailData(emaiList[i]);
        }


        private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
        {
            // Only a successful claim changes the row, button and texture; any other reply is
            // ignored here.
            if (cmd == NetUpdateUICmd.Cmd_FetchEmlReward_Eml && bOk)
            {
                choiceMailItem.successTake();
                rightButtonTransform.gameObject.SetActive(false);
                getedTexture.gameObject.SetActive(true);
                UIConnectionWaiting.Instance.Hide("UIMailDetail OnSuccess");
            }
        }
    }
}
