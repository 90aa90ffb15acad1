/*
 * Adds lazy access to the child button named "Ok_Button": the first read of OkButton searches the
 * hierarchy and caches the result, and later reads reuse it.
 */
using UnityEngine;

public class UIMessageBoxWithOk : UIMessageBoxLabelTitle
{
    private const string OK_BUTTON = "Ok_Button";

    private UIButton okButton;

    public UIButton OkButton
    {
        get
        {
            if (okButton == null)
            {
                okButton = TinyFrameWork.GameUtility.FindDeepChild<UIButton>(this.gameObject, OK_BUTTON);
            }

            return okButton;
        }
    }
}
