/*
 * Builds one row of a recharge-reward list, either cumulative (type 1) or single-payment (type 2),
 * from a RechargeRewardData. SetRechargeRewardChildItem looks up its child widgets on first use
 * and keeps them in fields. It then rebinds the claim button, picks a grid by type, and labels the
 * threshold. It sets the button text, sprite and backgrounds from the reward-ID arrays in
 * AppConfig.g_pInfo. ShowItem fills the chosen grid with one icon per reward, reusing the clones
 * kept in that grid's list. A click sends either a reward-claim request or a cash charge for a
 * matching store order, and shows a waiting overlay.
 */
using UnityEngine;
using System.Collections.Generic;
using APP;
using TinyFrameWork;

public class UIRechargeRewardItem : MonoBehaviour
{
    /// <summary>
    /// Clones made for the cumulative grid, kept so later calls reuse them instead of creating new
    /// ones.
    /// </summary>
    private List<Transform> rechargeRewardChildItems = new List<Transform>();
    /// <summary>
    /// Pool for the single-payment grid; each grid keeps its own list, so switching type never
    /// reuses the other grid's clones.
    /// </summary>
    private List<Transform> rechargeRewardSingleChildItems = new List<Transform>();
    /// <summary>
    /// Template child named Reward that ShowItem clones for each reward entry.
    /// </summary>
    private Transform itemClon;
    private UIButton getBtn;
    private UIGrid grid;
    private UIGrid singleGrid;
    /// <summary>
    /// Latest data passed in; ShowItem and the click handler read the rewards and Value from here.
    /// </summary>
    private RechargeRewardData itemData;
    private UILabel rechargeLabel;
    private GameObject itemObj;
    private UILabel getLabel;
    private UISprite getSprite;
    private GameObject canGetBg;
    private GameObject getedBg;

    /// <summary>
    /// type 1 is cumulative and type 2 is single payment; any other value still rebinds the button
    /// but leaves labels and grids untouched. Widget lookups run once and are then reused from the
    /// fields.
    /// </summary>
    public void SetRechargeRewardChildItem(RechargeRewardData rechargeData, int type)
    {
        itemData = rechargeData;
        if (grid == null)
        {
            grid = GameUtility.FindDeepChild<UIGrid>(this.gameObject, "Grid");
        }

        if (singleGrid == null)
        {
            singleGrid = GameUtility.FindDeepChild<UIGrid>(this.gameObject, "SingleGrid");
        }
        
        if (itemClon == null)
        {
            itemClon = GameUtility.FindDeepChild(this.gameObject, "Reward");
        }
        if (rechargeLabel == null)
        {
            rechargeLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "RechargeLabel");
        }
        if (canGetBg == null)
        {
            canGetBg = GameUtility.FindDeepChild(this.gameObject, "CanGetObj").gameObject;
        }
        // Both backgrounds start hidden so the branch below can turn on the one it needs.
        canGetBg.SetActive(false);
        if (getedBg == null)
        {
            getedBg = GameUtility.FindDeepChild(this.gameObject, "GetedObj").gameObject;
        }
        getedBg.SetActive(false);
        if (getBtn == null)
        {
            getBtn = GameUtility.FindDeepChild<UIButton>(this.gameObject, "GetRewardButton");
        }
        // Assigning onClick replaces the previous handler, so only the handler from the latest
        // call fires; it captures this call's type and rechargeData.
        UIEventListener.Get(getBtn.gameObject).onClick =
            (a) =>
            {
                if (type == 2)
                {
                    // The anniu0 sprite is the one the single-payment branch sets for the
                    // go-recharge state, so in type 2 the click buys a charge instead of claiming.
                    if (getBtn.normalSprite.Contains("ty_car_olx_haoyou_anniu0"))
                    {
                        ChargeItem[] charItem = AppConfig.g_pInfo.DiamondStoreOrder;
                        
                        // Takes the first store order whose GetRmb equals Value and whose
                        // nBillingPointType is 0; with no match the click does nothing.
                        for (int i = 0; i < charItem.Length; i++)
                        {
                            if (charItem[i].GetRmb() == itemData.Value && charItem[i].nBillingPointType == 0)
                            {
                                NetConnection.g_pInstance.ChargeStore_Cash(charItem[i]);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The parent window keeps the selected reward so it can act on the server
                        // reply, and the waiting overlay stays up until then.
                        UICumulativeRecharge.instance.selectRewardData = rechargeData;
                        NetConnection.g_pInstance.RequestSrvForGetRechargeActivityReward(rechargeData.Id);
                        UIConnectionWaiting.showConnectionWaiting(string.Empty);
                    }
                }
                else
                {
                    UICumulativeRecharge.instance.selectRewardData = rechargeData;
                    NetConnection.g_pInstance.RequestSrvForGetRechargeActivityReward(rechargeData.Id);
                    UIConnectionWaiting.showConnectionWaiting(string.Empty);
                }
            };
        getLabel = GameUtility.FindDeepChild<UILabel>(getBtn.gameObject, "Label");
        switch (type)
        {
            case 1:
                singleGrid.gameObject.SetActive(false);
                grid.gameObject.SetActive(true);
                // Value is divided by 100 with integer division, e.g. 64800 shows as 648. The
                // player's total is divided the same way before comparing, so a total of 64799
                // gives 647 and the row stays unreached.
                int iCumulativeValue = rechargeData.Value / 100;
                rechargeLabel.text = string.Format("累计充值{0}元", iCumulativeValue);
                if (AppConfig.g_pInfo.CumulativeRechargeNum / 100 < iCumulativeValue)
                {
                    this.getLabel.text = "未达成";
                    getBtn.normalSprite = "ty_car_olx_haoyou_anniu0";
                    getBtn.isEnabled = false;
                    getedBg.SetActive(true);
                    canGetBg.SetActive(false);
                }
                else
                {
                    // A null claimed-ID list means nothing has been claimed, so the row is
                    // claimable.
                    if (AppConfig.g_pInfo.CumulativeGetedRewardID != null)
                    {
                        // Each non-matching ID rewrites the claimable state, and a match breaks
                        // out with the claimed state. For a non-empty array the result therefore
                        // depends only on whether Id appears anywhere in it.
                        for (int i = 0; i < AppConfig.g_pInfo.CumulativeGetedRewardID.Length; i++)
                        {
                            if (rechargeData.Id == AppConfig.g_pInfo.CumulativeGetedRewardID[i])
                            {
                                this.getLabel.text = "已领取";
                                getBtn.normalSprite = "ty_car_olx_haoyou_anniu2";
                                getBtn.isEnabled = false;
                                getedBg.SetActive(true);
                                canGetBg.SetActive(false);
                                break;
                            }
                            else
                            {
                                getLabel.text = "领取";
                                getBtn.normalSprite = "ty_car_olx_haoyou_anniu1";
                                getBtn.isEnabled = true;
                                getedBg.SetActive(false);
                                canGetBg.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        getLabel.text = "领取";
                        getBtn.normalSprite = "ty_car_olx_haoyou_anniu1";
                        getBtn.isEnabled = true;
                        getedBg.SetActive(false);
                        canGetBg.SetActive(true);
                    }
                }
                // Rewards are laid out after the state is set because this branch has no early
                // return.
                ShowItem(grid, rechargeRewardChildItems);
                break;
            case 2:
                singleGrid.gameObject.SetActive(true);
                grid.gameObject.SetActive(false);

                int iSingleValue = rechargeData.Value / 100;
                rechargeLabel.text = string.Format("单笔充值{0}元", iSingleValue);

                // Called before the state checks because a match below returns from the method and
                // would skip it.
                ShowItem(singleGrid, rechargeRewardSingleChildItems);

                // Claimable IDs are checked before claimed ones; a match returns at once,
                // otherwise the row is left in the go-recharge state.
                if (AppConfig.g_pInfo.SingleCanGetRewardID != null)
                {
                    for (int i = 0; i < AppConfig.g_pInfo.SingleCanGetRewardID.Length; i++)
                    {
                        Debug.Log("lm:" + rechargeData.Id + "," + AppConfig.g_pInfo.SingleCanGetRewardID[i]);
                        if (AppConfig.g_pInfo.SingleCanGetRewardID[i] == rechargeData.Id)
                        {
                            getLabel.text = "领取";
                            getBtn.normalSprite = "ty_car_olx_haoyou_anniu1";
                            getBtn.isEnabled = true;
                            getedBg.SetActive(false);
                            canGetBg.SetActive(true);
                            return;
                        }
                        else
                        {
                            getLabel.text = "去充值";
                            getBtn.normalSprite = "ty_car_olx_haoyou_anniu0";
                            getBtn.isEnabled = true;
                            getedBg.SetActive(true);
                            canGetBg.SetActive(false);
                        }
                    }
                }

                // Reached only when Id is not claimable; a match here marks the row claimed and
                // returns.
                if (AppConfig.g_pInfo.SingleGetedRewardID != null)
                {
                    for (int i = 0; i < AppConfig.g_pInfo.SingleGetedRewardID.Length; i++)
                    {
                        if (AppConfig.g_pInfo.SingleGetedRewardID[i] == rechargeData.Id)
                        {
                            getLabel.text = "已领取";
                            getBtn.normalSprite = "ty_car_olx_haoyou_anniu2";
                            getBtn.isEnabled = false;
                            getedBg.SetActive(true);
                            canGetBg.SetActive(false);
                            return;
                        }
                        else
                        {
                            getLabel.text = "去充值";
                            getBtn.normalSprite = "ty_car_olx_haoyou_anniu0";
                            getBtn.isEnabled = true;
                            getedBg.SetActive(true);
                            canGetBg.SetActive(false);
                        }
                    }
                }

                // With both lists null neither loop ran, so the go-recharge state is set here
                // explicitly.
                if (AppConfig.g_pInfo.SingleGetedRewardID == null && AppConfig.g_pInfo.SingleCanGetRewardID == null)
                {
                    getLabel.text = "去充值";
                    getBtn.normalSprite = "ty_car_olx_haoyou_anniu0";
                    getBtn.isEnabled = true;
                    getedBg.SetActive(true);
                    canGetBg.SetActive(false);
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// On the first call the pool is empty, so it clones one entry per reward ID. Later calls
    /// reactivate pooled clones by index and clone only for indices past the pool's end. The grid
    /// is laid out again at the end.
    /// </summary>
    void ShowItem(UIGrid typeGrid, List<Transform> items)
    {
        if (items.Count <= 0)
        {
            // Counts and IDs are paired by index, so RewardNums needs at least as many entries as
            // RewardIds, and each count must parse as an int.
            for (int i = 0; i < itemData.RewardIds.Length; i++)
            {
                itemObj = Instantiate(itemClon).gameObject;
                itemObj.SetActive(true);
                itemObj.name = itemClon.name + i;
                itemObj.transform.parent = typeGrid.transform;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localScale = Vector3.one;
                // The template holds one child per reward ID, named by the ID; only the matching
                // one is turned on.
                itemObj.transform.FindChild(itemData.RewardIds[i].ToString()).gameObject.SetActive(true);
                // Counts of 100000 or more are shown in units of ten thousand with integer
                // division, e.g. 150000 becomes "15万" and 125000 becomes "12万".
                if(int.Parse(itemData.RewardNums[i])>=100000)
                {
                    itemObj.transform.FindChild("NumLabel").GetComponent<UILabel>().text = string.Format("{0}万", int.Parse(itemData.RewardNums[i]) / 10000);
                }
                else
                {
                    itemObj.transform.FindChild("NumLabel").GetComponent<UILabel>().text = string.Format("{0}", itemData.RewardNums[i]);
                }
                items.Add(itemObj.transform);
            }
        }
        else
        {
            for (int i = 0; i < itemData.RewardIds.Length; i++)
            {
                // Reused clones keep the icon and count text from when they were created.
                if (i < items.Count)
                {
                    items[i].gameObject.SetActive(true);
                }
                else
                {
                    itemObj = Instantiate(itemClon).gameObject;
                    itemObj.SetActive(true);
                    itemObj.name = itemClon.name + i;
                    itemObj.transform.parent = typeGrid.transform;
                    itemObj.transform.localPosition = Vector3.zero;
                    itemObj.transform.localScale = Vector3.one;
                    itemObj.transform.FindChild(itemData.RewardIds[i].ToString()).gameObject.SetActive(true);
                    // Clones added here print the raw count string without the ten-thousand
                    // format.
                    itemObj.transform.FindChild("NumLabel").GetComponent<UILabel>().text = string.Format("{0}", itemData.RewardNums[i]);
                    items.Add(itemObj.transform);
                }
            }
        }
        // Reposition lays out the children now, and repositionNow asks the grid to do it again on
        // its next update.
        typeGrid.Reposition();
        typeGrid.repositionNow = true;
    }
}
