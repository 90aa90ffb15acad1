/*
 * Shows one mail's sender, subject, body and up to eight reward slots, and lets the player claim
 * the attached rewards. InitWindowOnAwake caches the labels, the eight slot transforms, the
 * claimed marker and the buttons, and wires the claim button to a network fetch. SetEmailData must
 * run before ShowWindow, because ShowWindow starts the FillItem coroutine, which reads emailData
 * after waiting for the end of the frame. ShowWindow registers OnSuccess as the top bar's success
 * callback and HideWindow clears it. A successful claim response shows the claimed marker, hides
 * the claim button and calls UIManager's ReturnWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using APP;
using UnityEngine;


namespace TinyFrameWork
{
    public class UIMailDetail : UIBaseWindow
    {
        /// <summary>
        /// Reward slot transforms found by the names item0 to item7. FillItem indexes this list by
        /// reward position, so reward i of pReWards always uses slot i.
        /// </summary>
        private List<Transform> itemList = new List<Transform>();
        private UILabel lbSender, lbZhuti, lbContent;
        private Transform yilingqu;
        private Transform btnLingqu;
        private Transform btnDelete;

        /// <summary>
        /// Set through SetEmailData. It is read by FillItem and passed as-is to FetchEmlReward when
        /// the claim button is clicked.
        /// </summary>
        private EmailData emailData;
        private UIMessageBoxLabelIcon messageBox;

        public override void ShowWindow()
        {
            base.gameObject.SetActive(true);
            // The claimed marker stays hidden until FillItem decides the mail's state after its
            // frame wait.
            yilingqu.gameObject.SetActive(false);
            StartCoroutine(FillItem());

            // Assignment replaces any callback already registered on the top bar rather than
            // adding to it.
            UITopBar.Instance.successCallBack = OnSuccess;
        }

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_UIMailDetail;
            base.InitWindowOnAwake();
            this.InitWindowData();

            lbSender = GameUtility.FindDeepChild<UILabel>(this.gameObject, "sender");
            lbZhuti = GameUtility.FindDeepChild<UILabel>(this.gameObject, "zhuti");
            lbContent = GameUtility.FindDeepChild<UILabel>(this.gameObject, "content/grid/item/content");

            // Eight slots are collected, matching the fixed loop count in FillItem.
            for (var i = 0; i < 8; i++)
            {
                var tm = GameUtility.FindDeepChild(this.gameObject, "content/grid/item/item" + i);
                itemList.Add(tm);
            }

            yilingqu = GameUtility.FindDeepChild(this.gameObject, "yilingqu");
            btnLingqu = GameUtility.FindDeepChild(this.gameObject, "btnLingqu");
            btnDelete = GameUtility.FindDeepChild(this.gameObject, "btnDelete");
            messageBox = GameUtility.FindDeepChild<UIMessageBoxLabelIcon>(this.gameObject, "Sign_Info_Panel");
            UIEventListener.Get(btnDelete.gameObject).onClick = delegate (GameObject a)
            {
            };
            UIEventListener.Get(btnLingqu.gameObject).onClick = delegate (GameObject a)
            {
                // The waiting indicator is hidden again in OnSuccess once the fetch command
                // reports success.
                UIConnectionWaiting.Instance.Show("UIEventListener.Get(btnLingqu.gameObject)");
                NetConnection.g_pInstance.FetchEmlReward(emailData);
            };
        }

        /// <summary>
        /// Hides every slot first, so slots left from a previously shown mail don't remain visible.
        /// It then fills the text labels and walks the rewards, resolving each one's type and
        /// resource info and initializing the slot at the same index.
        /// </summary>
        private IEnumerator FillItem()
        {
            for (var i = 0; i < 8; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
            yield return new WaitForEndOfFrame();
            lbSender.text = emailData.strSender;
            lbZhuti.text = emailData.strTitle;
            lbContent.text = emailData.strDescription;

            if (emailData.pReWards != null)
            {
                var lineSet = 0;
                for (var i = 0; i < emailData.pReWards.Length; i++)
                {
                    var item = emailData.pReWards[i];

                    ResInfo pRewardInfo = null;
                    // GetRewardDetial receives the reward by ref and returns its category, with
                    // display info through pRewardInfo.
                    var type = emailData.GetRewardDetial(ref item, out pRewardInfo);
                    switch (type)
                    {
                        case KMType.Money:
                            {
                                // For Money rewards, only three IDs show a slot. Cash needs a
                                // non-negative count and gets an empty icon name, while Coin and
                                // Diamond get fixed icon names. Any other Money ID leaves the slot
                                // hidden.
                                if (item.nID == IKartMaterial.PrefabTypeID_Cash)
                                {
                                    if (item.nCnt >= 0)
                                    {
                                        itemList[i].gameObject.SetActive(true);
                                        // -1 is passed as the quality for rewards that have no
                                        // quality value.
                                        itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, string.Empty, item.nCnt, -1, item.nID, pRewardInfo.strDescription, messageBox);
                                    }
                                }
                                else if (emailData.pReWards[i].nID == IKartMaterial.PrefabTypeID_Coin)
                                {
                                    itemList[i].gameObject.SetActive(true);
                                    itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, "Jinbi", item.nCnt, -1, item.nID, pRewardInfo.strDescription, messageBox);
                                }
                                else if (emailData.pReWards[i].nID == IKartMaterial.PrefabTypeID_Diamond)
                                {
                                    itemList[i].gameObject.SetActive(true);
                                    itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, "ZuanShi", item.nCnt, -1, item.nID, pRewardInfo.strDescription, messageBox);
                                }
                                break;
                            }
                        case KMType.Component:
                            {
                                if (pRewardInfo != null)
                                {
                                    itemList[i].gameObject.SetActive(true);

                                    // Component rewards build a material template only to read its
                                    // quality. The other four flags are discarded.
                                    var pMaterial = AppConfig.g_pInfo.CreateMaterialTemplate(item.nID);
                                    int level, smalltype, framework, nStartCnt, nQuality;
                                    pMaterial.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);


                                    itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, pRewardInfo.strResID, item.nCnt, nQuality, item.nID, pRewardInfo.strDescription, messageBox);
                                }
                                break;
                            }
                        case KMType.Partment:
                            {
                                if (pRewardInfo != null)
                                {
                                    itemList[i].gameObject.SetActive(true);

                                    // Same as the Component branch: the template supplies nQuality
                                    // for the slot.
                                    var pMaterial = AppConfig.g_pInfo.CreateMaterialTemplate(item.nID);
                                    int level, smalltype, framework, nStartCnt, nQuality;
                                    pMaterial.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);

                                    itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, pRewardInfo.strResID, item.nCnt, nQuality, item.nID, pRewardInfo.strDescription, messageBox);
                                }
                                break;
                            }
                        case KMType.KartPrint:
                            {
                                if (pRewardInfo != null)
                                {
                                    itemList[i].gameObject.SetActive(true);
                                    itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, pRewardInfo.strResID, item.nCnt, -1, item.nID, pRewardInfo.strDescription, messageBox);
                                }
                                break;
                            }
                        case KMType.SkillPrint:
                            {
                                // Unlike the Component, Partment and KartPrint branches, this
                                // branch and the Kart branch do not check pRewardInfo for null
                                // before using it.
                                itemList[i].gameObject.SetActive(true);
                                itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, "c5ol_jinengshu", item.nCnt, -1, item.nID, pRewardInfo.strDescription, messageBox);
                                break;
                            }
                        case KMType.Kart:
                            {
                                itemList[i].gameObject.SetActive(true);
                                itemList[i].GetComponent<UIMailDetailItem>().InitItem(pRewardInfo.strName, string.Empty, item.nCnt, -1, item.nID, pRewardInfo.strDescription, messageBox);
                                break;
                            }
                    }

                    //确定奖励的下标
                    if (item.nCnt > 0)
                    {
                        // lineSet counts rewards with a positive count, so rewards with zero or
                        // negative counts leave no gap. The first four sit on the row at y -182
                        // and later ones on the row at y -342, with x = -275 + 175 * column. For
                        // example, lineSet 2 gives x 75, and lineSet 4 wraps to x -275 on the
                        // second row. A positive-count reward whose slot the switch left hidden
                        // still uses up a position.
                        if (lineSet < 4)
                        {
                            itemList[i].transform.localPosition = new UnityEngine.Vector3(-275 + 175 * lineSet, -182.0f, 0.00f);
                        }
                        else
                        {
                            itemList[i].transform.localPosition = new UnityEngine.Vector3(-275 + 175 * (lineSet - 4), -342.0f, 0.00f);
                        }
                        lineSet++;
                    }
                    else
                    {
                        // A count of zero or less hides the slot even if the switch activated it,
                        // for example Cash with count 0.
                        itemList[i].gameObject.SetActive(false);
                    }
                }

                // The claimed marker and the claim button are always set to opposite states based
                // on IsFetched.
                if (emailData.IsFetched())
                {
                    yilingqu.gameObject.SetActive(true);
                }
                else
                {
                    yilingqu.gameObject.SetActive(false);
                }

                if (!emailData.IsFetched())
                {
                    btnLingqu.gameObject.SetActive(true);
                }
                else
                {
                    btnLingqu.gameObject.SetActive(false);
                }
            }
            else
            {
                // A mail with no reward array never shows the claim button, and its claimed marker
                // stays hidden from ShowWindow.
                btnLingqu.gameObject.SetActive(false);
            }
            // The mail is marked read only after the frame wait and the slot setup have finished.
            emailData.SetRead();
        }



        public override void InitWindowData()
        {
            base.InitWindowData();

            this.windowData.showMode = UIWindowShowMode.HideOther;
            this.windowData.windowType = UIWindowType.Normal;
            this.windowData.colliderMode = UIWindowColliderMode.None;
        }

        /// <summary>
        /// Must be called before ShowWindow, because FillItem dereferences emailData without a null
        /// check.
        /// </summary>
        public void SetEmailData(EmailData data)
        {
            emailData = data;
        }

        private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
        {
            // Only a successful reward-fetch command changes the window. Other commands and failed
            // results leave it as it is.
            if (cmd == NetUpdateUICmd.Cmd_FetchEmlReward_Eml && bOk)
            {
                yilingqu.gameObject.SetActive(true);
                btnLingqu.gameObject.SetActive(false);
                UIConnectionWaiting.Instance.Hide("UIMailDetail OnSuccess");
                UIManager.GetInstance().ReturnWindow();
            }
        }

        public override void HideWindow(Action action = null)
        {
            base.HideWindow(action);
            // Clearing the callback after hiding stops later network responses from reaching this
            // window's OnSuccess.
            UITopBar.Instance.successCallBack = null;
        }
    }
}
