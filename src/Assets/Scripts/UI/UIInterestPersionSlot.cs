/*
 * Displays one recommended player and opens the detail panel when clicked.
 * OnSetInterestPersionData stores the player and rebinds the three widgets on every call, and the
 * icon sprite name is a fixed prefix plus nIconId. OnClick goes through
 * UIInterestPersion.instance, so that panel's Start must already have run.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIInterestPersionSlot : MonoBehaviour {

    private UISprite playerIcon;
    private UILabel playerNickName;
    private UILabel playerLevel;
    private OLPlayerInfo interestPlayerInfo;
    public void OnSetInterestPersionData(OLPlayerInfo _interestPersionInfo)
    {
        interestPlayerInfo = _interestPersionInfo;
        playerIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "Icon");
        playerNickName = GameUtility.FindDeepChild<UILabel>(gameObject, "NameLabel");
        playerLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "LevelLabel");
        playerIcon.spriteName = "btn_youxinei_TX" + interestPlayerInfo.nIconId;
        playerNickName.text = interestPlayerInfo.strNickname;
        playerLevel.text = "Lv."+interestPlayerInfo.nLevel;
    }

    public void OnClick()
    {
        UIInterestPersion.instance.interestPlayerMessage.gameObject.SetActive(true);
        UIInterestPersion.instance.interestPlayerMessage.GetComponent<InterestPlayerMessage>().OnSetInterestPersionData(interestPlayerInfo);
    }
}
