/*
 * Queues game effects to run later, through one instance reached by the static Instance set in
 * Awake. Frame entries fire prop effects once the logic counter InGameCtrl.Instance.DoWhileNum
 * reaches their frame. Time entries show item tips one at a time, at least 2.2 seconds apart. Each
 * Update fires at most one due frame entry and then returns, which skips the tip queue for that
 * frame. Tips wait while the player's car has hit the end line or the match result window is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DelayManager : MonoBehaviour
{
    private static DelayManager instance;
    private List<DelayMentFrame> delaySequenceFrame;
    private List<DelayMentTime> delaySequenceTime;
    private float fStartTime;
    private float fTimeInter;
    /// <summary>
    /// Added to every requested frame, so a request at frame 100 fires once DoWhileNum reaches 120.
    /// </summary>
    private int delayFrame = 20;


    private void Awake()
    {
        instance = this;
        delaySequenceFrame = new List<DelayMentFrame>();
        delaySequenceTime = new List<DelayMentTime>();
        fStartTime = 0;
        fTimeInter = 2.2f;
    }

    public static DelayManager Instance
    {
        get { return instance; }
    }

    void Update()
    {
        // Removing inside the foreach works only because the method returns right after, before
        // the enumerator moves on.
        foreach(DelayMentFrame obj in delaySequenceFrame)
        {
            if(obj.frame <= InGameCtrl.Instance.DoWhileNum)
            {
                switch (obj.skill)
                {
                    case PropType.Rocket:
                        RoadItemManager.Instance.InitRocket(obj.racerid,obj.wpIndex,obj.offset,obj.itemid);
                        break;
                    case PropType.Shield:
                        // StopShield clears the shield flag after 5 seconds, matching the 5-second
                        // effect.
                        InGameCtrl.Instance.carTab[obj.racerid].isShield = true;
                        StartCoroutine(StopShield(InGameCtrl.Instance.carTab[obj.racerid], 5));
                        MonoSingleton<EffectManager>.instance.PlayShieldEffect(InGameCtrl.Instance.carTab[obj.racerid].effectTransform, 5);
                        break;
                    case PropType.Hurrican:
                        RoadItemManager.Instance.InitHurrican(obj.racerid,obj.wpIndex,obj.offset,obj.itemid);
                        break;
                }
                delaySequenceFrame.Remove(obj);
                return;
            }
        }
        if (delaySequenceTime.Count > 0)
        {
            if (InGameCtrl.Instance.carCtrl.isHitEndLine || TinyFrameWork.UIManager.GetInstance().curWindowID == TinyFrameWork.WindowID.WindowID_MatchResult)
            {
                return;
            }
            // fStartTime starts at 0, so the first tip shows at once and each later one shows at
            // least 2.2 seconds after the previous one.
            if (Time.time >= fStartTime)
            {
                fStartTime = Time.time + fTimeInter;
                DelayMentTime obj = delaySequenceTime[0];
                switch (obj.type)
                {
                    // Type 0 also hides the car's lockMineObj; other types except 1 are removed
                    // without showing anything.
                    case 0:
                        MonoSingleton<EffectManager>.instance.PlayInGameHitItemTip(TinyFrameWork.UIManager.GetInstance().UIEffect, obj.name, obj.id, 2);
                        InGameCtrl.Instance.carCtrl.lockMineObj.SetActive(false);
                        break;
                    case 1:
                        MonoSingleton<EffectManager>.instance.PlayInGameGetItemTip(TinyFrameWork.UIManager.GetInstance().UIEffect, obj.name, obj.id, 2);
                        break;
                    default:
                        break;
                }
                delaySequenceTime.Remove(obj);
            }
        }
    }

    /// <summary>
    /// 添加延迟执行（逻辑帧延迟）
    /// </summary>
    public void AddToSequenceFrame(int f, PropType skill, long itemid,int racerid = 0,int index = 0,int o = 0)
    {
        DelayMentFrame ment = new DelayMentFrame();
        ment.frame = f + delayFrame;
        ment.skill = skill;
        ment.racerid = racerid;
        ment.wpIndex = index;
        ment.offset = o;
        ment.itemid = itemid;
        delaySequenceFrame.Add(ment);
    }

    /// <summary>
    /// 添加延迟执行（以时间为准）
    /// </summary>
    public void AddToSequenceTime(int nType,int nID,string strName)
    {
        DelayMentTime ment = new DelayMentTime();
        ment.name = strName;
        ment.id = nID;
        ment.type = nType;
        delaySequenceTime.Add(ment);
    }

    public void Clear()
    {
        // Drops pending frame entries only; queued tips stay.
        delaySequenceFrame.Clear();
    }

    //停止护盾特效（替换效果中由于pvp 正常比赛中不会添加）
    IEnumerator StopShield(CarAttri car,float time)
    {
        yield return new WaitForSeconds(time);
        car.isShield = false;
    }

}

/// <summary>
/// Pending prop effect: the logic frame to fire at, the prop, and the racer, waypoint index, offset
/// and item id passed on to RoadItemManager.
/// </summary>
public class DelayMentFrame
{
    public int frame;
    public PropType skill;
    public int racerid;
    public int wpIndex;
    public int offset;
    public long itemid;
}

/// <summary>
/// Pending tip: the name and id shown, and a type where 0 selects PlayInGameHitItemTip and 1
/// selects PlayInGameGetItemTip.
/// </summary>
public class DelayMentTime
{
    public string name;
    public int id;
    public int type;
}
