/*
 * Plays an online-reward effect. beginCoinRain shows a coin particle object and sets the reward
 * label. Update swaps the particles for the label after three seconds, then hides the label once
 * its animation has run two full lengths, and the top bar is told to refresh. Instance points at
 * the most recently started component.
 */
using UnityEngine;
using TinyFrameWork;

public class UICoinRain : MonoBehaviour {

    private GameObject coinRainParticleGameObject;
    private UILabel addCoinLabel;
    private static UICoinRain instance;

    private int giveCoinNumber;
    private float beginCoinRainTime;

    private Animator addCoinLabelAnimator;

    public static UICoinRain Instance
    {
        get { return instance; }
    }

    void Start()
    {
        instance = this;
        coinRainParticleGameObject = GameUtility.FindDeepChild(gameObject, "CoinRain").gameObject;
        addCoinLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "addCoinLabel");

        addCoinLabelAnimator = addCoinLabel.GetComponent<Animator>();

        coinRainParticleGameObject.SetActive(false);
        addCoinLabel.gameObject.SetActive(false);
    }

    void Update()
    {
        // Example: a rain started at time 10.0 ends on the first frame after 13.0.
        if (coinRainParticleGameObject.activeSelf && Time.time - beginCoinRainTime > 3.0f)
        {
            coinRainParticleGameObject.SetActive(false);
            addCoinLabel.gameObject.SetActive(true);
        }

        if (addCoinLabel.gameObject.activeSelf)
        {
            // normalizedTime counts completed cycles, so 2 means the label's state has played
            // through twice.
            if (addCoinLabelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 2)
            {
                hideCoinLabel();
            }
        }
    }

    public void beginCoinRain(int giveNumber)
    {
        giveCoinNumber = giveNumber;
        beginCoinRainTime = Time.time;
        coinRainParticleGameObject.SetActive(true);
        addCoinLabel.text = "在线奖励  金币+" + giveNumber;
    }

    public void hideCoinLabel()
    {
        addCoinLabel.gameObject.SetActive(false);
        if (UITopBar.Instance != null)
            UITopBar.Instance.updateMessage();
    }
}
