/*
 * A road box that gives whoever hits it a random free prop: the local player gets it through the
 * in-game UI, and an AI car gets it directly with an announcement queued. Apart from the broadcast
 * on a virtual hit, each handler ends by hiding the box.
 */
using UnityEngine;
using TinyFrameWork;

/// <summary>
/// 道具箱（roadbox）：撞到的赛车随机得到一个免费道具（火箭弹、护盾、烟雾弹、加速），自己的经服务器确认，
/// AI 得到时提示谁得了什么；箱子随后收起
/// </summary>
public class PropBox : RoadItem
{
    static PropType RandomProp()
    {
        // Random.Range's int upper bound is exclusive, so the +1 covers Rocket 0 through SpeedUp
        // 3. Hurrican 4 and None never come out.
        return (PropType)Random.Range((int)PropType.Rocket, (int)PropType.SpeedUp + 1);
    }

    public override void BeHittedVirtual(int racerid)
    {
        base.BeHittedVirtual(racerid);
        RoadItemManager.Instance.BroadCastCollisionSigleton(long.Parse(_name), racerid, PropType.None, wpIndex);
    }

    public override void BeHitted()
    {
        base.BeHitted();
        UIInGame.Instance.SetFreeProp(RandomProp());
        MonoSingleton<EffectManager>.instance.PlayPickItemBox(InGameCtrl.Instance.carCtrl.effectTransform, 1f);
        gameObject.SetActive(false);
    }

    public override void BeHittedVirtualAII(CarCtrl carCtrl)
    {
        base.BeHittedVirtualAII(carCtrl);
        PropType prop = RandomProp();
        carCtrl.SetFreeProp(prop, carCtrl.carAttri.userId);
        // The announcement is queued with the prop's number and the AI's name.
        DelayManager.Instance.AddToSequenceTime(1, (int)prop, carCtrl.carAttri.userName);
        MonoSingleton<EffectManager>.instance.PlayPickItemBox(carCtrl.effectTransform, 1f);
        gameObject.SetActive(false);
    }

    public override void BeHittedByOther(int n)
    {
        base.BeHittedByOther(n);
        gameObject.SetActive(false);
    }
}
