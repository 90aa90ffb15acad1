/*
 * Plain data for one car in a race, with no behaviour. It holds the racer's identity and
 * connection flags, speed figures and current skill, the scene objects that show the car, the
 * latest sync state, and the finish result.
 */
using UnityEngine;

/// <summary>
/// 比赛中一辆赛车的资料与状态（InGameCtrl.carTab / carArray 共用同一份）
/// </summary>
public class CarAttri
{
    //车手
    public MatchedRacerInfo pRacerInfo;
    public int userId;                      //房间内的序号
    public string strRacerid;
    public string userName;
    public int headid;
    public int kartid;
    public bool isLost;                     //掉线
    public bool isCheat;                    //作弊

    //性能与技能
    public float MaxSpeed;
    public float AccSpeed;
    public float offsetSpeed;
    public int nCurrentActiveSkill;         //2 加速，4 龙卷风
    public float fCurrentActiveSkillBonus;
    public bool isShield;

    //场景中的赛车
    public GameObject carObj;
    /// <summary>
    /// Nothing here sets defaults, so numbers start at zero, flags at false and references at null
    /// until callers fill them.
    /// </summary>
    public CarCtrl aiCarCtrl;
    public Transform effectTransform;

    //同步
    public float updateTime;
    public int wpIndex;
    public float posPercentage;
    public float offset;
    public CarEvent carEvent;
    public ChangeSportEvent changeSportEvnet;
    public int DoWhileNum;
    public int deltaFps;

    //成绩
    public bool isCompleteRace;
    public int rankId;
    /// <summary>
    /// The finish time is kept as text.
    /// </summary>
    public string endTime;
}

//InGameCtrl 引用了这两个命名空间，但不用其中任何东西
namespace TinyFrameWork.UiGuide { }
namespace TinyFrameWork.Layer { }
