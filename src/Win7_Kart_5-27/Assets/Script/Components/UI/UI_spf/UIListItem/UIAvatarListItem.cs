/*
 * Defines the Avatar list data and the list row that displays it. InitData stores the Avatar and
 * shows a dark lock overlay while the avatar is locked. OnClick switches the shared static buttons
 * on UIPlayerAvatar between the use label and a buy button that shows the price.
 */
using LitJson;
using TinyFrameWork;
using UnityEngine;

public class Avatar : Item
{
    /// <summary>
    /// 头像边框的颜色
    /// </summary>
    public Color iconColor;

    /// <summary>
    /// 头像id
    /// </summary>
    public int nIconID;

    /// <summary>
    /// 是否解锁
    /// </summary>
    public bool isUnLock;

    /// <summary>
    /// 价格
    /// </summary>
    public int price;
}

public class UIAvatarListItem : UIListItem
{
    /// <summary>
    /// 头像边框设置
    /// </summary>
    private UITexture colorBgSprite;

    /// <summary>
    /// 未解锁状态的背景
    /// </summary>
    public UISprite LockbgBlack;

    /// <summary>
    /// 头像的数据
    /// </summary>
    private Avatar avatarData;

    /// <summary>
    /// 获取头像Item存储的具体头像数据
    /// </summary>
    public Avatar AvatarData
    {
        get
        {
            return avatarData;
        }
    }

    public override void Awake()
    {
        // Replaces whatever was assigned to the public LockbgBlack field with the child named
        // "LockbgBlack" when Awake runs.
        LockbgBlack = GameUtility.FindDeepChild<UISprite>(gameObject, "LockbgBlack");
    }

    /// <summary>
    /// 不同状态下头像显示的提示
    /// </summary>
    /// <paeam name="data"></paeam>
    public override void InitData(Item data)
    {
        base.InitData(data);
        if (data == null)
        {
            return;
        }
        avatarData = data as Avatar;

        LockbgBlack.gameObject.SetActive(!avatarData.isUnLock);
    }

    public override void OnClick()
    {
        base.OnClick();
        // Depends on InitData having stored an Avatar. The UIPlayerAvatar buttons are static and
        // shared, so the row clicked last decides which button is visible.
        if (avatarData.isUnLock)
        {
            UIPlayerAvatar.useButton_Label.gameObject.SetActive(true);
            UIPlayerAvatar.useButton_buy.gameObject.SetActive(false);
        }
        else
        {
            UIPlayerAvatar.useButton_Label.gameObject.SetActive(false);
            UIPlayerAvatar.useButton_buy.gameObject.SetActive(true);
            UIPlayerAvatar.useButton_buy_txt.text = avatarData.price.ToString("");
        }
    }
}
