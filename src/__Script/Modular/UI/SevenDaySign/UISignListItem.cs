/*
 * Defines Sign, the display data for one sign-in row, and UISignListItem, the row that draws it
 * inside the sign-in window's lists. InitData sets the background sprite and switches the signed
 * and signing parts by state. When the row has rewards and a nested list, it also fills that list
 * with UIRewardListItem entries. The sign button calls SignButton, which sends the row's config
 * entry to the server; the result arrives through the top bar callback.
 */
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;

public class Sign : Item
{
    /// <summary>
    /// Sprite name for the row background, not a color value.
    /// </summary>
    public string iconColor;

    /// <summary>
    /// The rows handle -2, -1, 0 and 1, where 0 is claimable and -1 already signed.
    /// </summary>
    public int signState;

    public Reward[] rewards;

    /// <summary>
    /// Config entry sent in the sign request and returned as the result payload.
    /// </summary>
    public APP.SignConfig.ISignRwd signRwd;
}

public class UISignListItem : UIListItem
{
    private GameObject signedState;

    /// <summary>
    /// 签到状态
    /// </summary>
    private GameObject signingState;

    private UIButton signButton;

    private UIList rewardList;

    private UISprite colorBgSprite;

    private Sign signData;

    /// <summary> 提供的消息框</summary>
    [SerializeField]
    private UIMessageBoxLabelIcon messageBox;

    private EventDelegate signButtonDel;
    private UILabel label;

    public override void Awake()
    {
        this.signedState = GameUtility.FindDeepChild(base.gameObject, "Signed").gameObject;
        this.signingState = GameUtility.FindDeepChild(base.gameObject, "Signing").gameObject;
        this.label = signingState.GetComponentInChildren<UILabel>();
        // Where the button sits decides the handling. A button on the row itself keeps its
        // delegate in signButtonDel, so SetState can remove and re-add it. A button found under
        // the signing part is wired once and signButtonDel stays null, so SetState disables it
        // instead.
        this.signButton = base.GetComponent<UIButton>();
        if (signButton == null)
        {
            signButton = signingState.GetComponentInChildren<UIButton>();
            signButton.onClick.Add(new EventDelegate(this,"SignButton"));
        }
        else
        {
            signButtonDel = new EventDelegate(this, "SignButton");
            signButton.onClick.Add(signButtonDel);
        }
        
        this.rewardList = base.GetComponentInChildren<UIList>();
        this.colorBgSprite = GameUtility.FindDeepChild<UISprite>(base.gameObject, "Bg_Sprite");
    }

    public override void InitData(Item data)
    {
        base.InitData(data);
        // A null item, as sent when a list is cleared, runs only the base reset and leaves the
        // row's own visuals as they were.
        if (data == null)
        {
            return;
        }
        this.signData = data as Sign;
        this.colorBgSprite.spriteName = this.signData.iconColor;
        this.SetState();
        // Rows without rewards, like daily ones, or without a nested list stop after the state is
        // set.
        if (this.signData.rewards == null || this.rewardList == null)
        {
            return;
        }
        this.ClearData();
        this.rewardList.Count = this.signData.rewards.Length;
        this.InitData(this.rewardList, this.signData.rewards);
        this.rewardList.Reposition();
    }

    private void SetState()
    {
        switch (this.signData.signState)
        {
            // For -2 and 1 the row is not claimable. A row-level button loses its click delegate
            // but stays enabled, and the signing part hides. A nested button is disabled while the
            // signing part stays visible.
            case -2:
                signedState.SetActive(false);
                if (signButtonDel != null)
                {
                    signButton.onClick.Remove(signButtonDel);
                    signButton.isEnabled = true;
                    signingState.SetActive(false);
                }
                else
                {
                    signButton.isEnabled = false;
                    signingState.SetActive(true);
                }
                break;
            case -1:
                this.signedState.SetActive(true);
                signingState.SetActive(false);
                if (signButtonDel != null)
                {
                    signButton.onClick.Remove(signButtonDel);
                    signButton.isEnabled = true;
                }
                else
                {
                    signButton.isEnabled = false;
                }
                break;
            case 0:
                this.signedState.SetActive(false);
                this.signingState.SetActive(true);
                signButton.isEnabled = true;
                // Contains keeps the delegate from being added twice when a row is refreshed in
                // the claimable state more than once.
                if (signButtonDel != null && !signButton.onClick.Contains(signButtonDel))
                {
                    signButton.onClick.Add(signButtonDel);
                }
                if (label != null)
                {
                    // The nested label serves as the button caption: the claim text for state 0
                    // and the not-reached text for state 1.
                    label.text = "领取";
                }
                break;
            case 1:
                 this.signedState.SetActive(false);
                 if (signButtonDel != null)
                 {
                     signButton.onClick.Remove(signButtonDel);
                     signButton.isEnabled = true;
                     signingState.SetActive(false);
                 }
                 else
                 {
                     signButton.isEnabled = false;
                     signingState.SetActive(true);

                     if (label != null)
                     {
                         label.text = "未达成";
                     }
                 }
                 break;
        }
    }

    private void ClearData()
    {
        if (this.rewardList.List == null)
        {
            return;
        }
        for (int i = 0; i < this.rewardList.List.Count; i++)
        {
            UIRewardListItem uIRewardListItem = this.rewardList.List[i] as UIRewardListItem;
            uIRewardListItem.InitData(null);
        }
    }

    private void InitData(UIList list, Reward[] rewards)
    {
        // Indexes rows by reward position, so the nested list must already hold at least
        // rewards.Length rows. Rows that are not UIRewardListItem are skipped.
        for (int i = 0; i < rewards.Length; i++)
        {
            UIRewardListItem uIRewardListItem = list.List[i] as UIRewardListItem;
            if (uIRewardListItem == null)
            {
                continue;
            }
            uIRewardListItem.InitData(rewards[i]);
        }
    }

    public void SignButton()
    {
        // Uses the data from the last non-null InitData. The server's answer comes back through
        // UITopBar's success callback, not here.
        NetConnection.g_pInstance.PlayerSign(signData.signRwd);
    }

    private void OnPress(bool pressed)
    {
    }
}
