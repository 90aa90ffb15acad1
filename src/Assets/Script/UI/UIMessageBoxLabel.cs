/*
 * Sets up label-only popup windows that find their widgets by child name. Each property looks up
 * its widget on first use and keeps it; InitWindowOnAwake fills the three base labels straight
 * away. The Title and Icon subclasses add their own widgets, found lazily in the same way, and
 * each level inherits the properties of the levels above it.
 */
using TinyFrameWork;
using UnityEngine;

public class UIMessageBoxLabel : UIBaseWindow
{
    private const string CONTENT_LABEL = "Content_Label";
    private UILabel contextLabel;
    /// <summary>
    /// The lookup runs again on every access for as long as it returns null, so a missing child is
    /// searched for each time.
    /// </summary>
    public UILabel ContextLabel
    {
        get
        {
            if (null == contextLabel)
                contextLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, CONTENT_LABEL);
            return contextLabel;
        }
    }

    private const string TYPE_LABLE_NAME = "type_Label";
    private UILabel typeLabel;
    public UILabel TypeLabel
    {
        get
        {
            if (null == typeLabel)
                typeLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, TYPE_LABLE_NAME);
            return typeLabel;
        }
    }

    private const string DESTRIPTION_LABLE_NAME = "destription_Label";
    private UILabel destriptionLabel;
    public UILabel DestriptionLabel
    {
        get
        {
            if (null == destriptionLabel)
                destriptionLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, DESTRIPTION_LABLE_NAME);
            return destriptionLabel;
        }
    }
    /// <summary>
    /// The base awake runs before the window data is set here, the reverse of UIMessageBox.
    /// </summary>
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.InitWindowData();
        contextLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, CONTENT_LABEL);
        typeLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, TYPE_LABLE_NAME);
        destriptionLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, DESTRIPTION_LABLE_NAME);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        // A popup like UIMessageBox, but with the Normal collider mode instead of WithBg.
        windowData.colliderMode = UIWindowColliderMode.Normal;
    }
}

public class UIMessageBoxLabelTitle : UIMessageBoxLabel
{
    private const string TITLE_LABEL = "Title_Label";
    private UILabel titleLabel;
    /// <summary>
    /// Not filled in InitWindowOnAwake, so the first access does the search.
    /// </summary>
    public UILabel TitleLabel
    {
        get
        {
            if (null == titleLabel)
                titleLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, TITLE_LABEL);
            return titleLabel;
        }
    }
}

public class UIMessageBoxLabelIcon : UIMessageBoxLabelTitle
{
    private const string ICON_SPRITE = "Icon_Sprite";
    private UISprite iconSprite;
    /// <summary>
    /// Found on first access, like TitleLabel; InfoLabel below works the same way.
    /// </summary>
    public UISprite IconSprite
    {
        get
        {
            if (null == iconSprite)
                iconSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, ICON_SPRITE);
            return iconSprite;
        }
    }

    private const string INFO_LABEL = "Info_Label";
    private UILabel infoLabel;
    public UILabel InfoLabel
    {
        get
        {
            if (null == infoLabel)
                infoLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, INFO_LABEL);
            return infoLabel;
        }
    }
}
