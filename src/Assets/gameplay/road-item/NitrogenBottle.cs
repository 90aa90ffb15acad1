/*
 * A virtual hit broadcasts the bottle's item id; the local car's hit adds nitroNum nitro with a
 * pickup effect; every other hit handler just hides the bottle.
 */
using UnityEngine;

/// <summary>
/// 氮气瓶（danqiping）：自己撞到后经服务器确认攒氮气（两瓶满罐），谁撞到瓶子都会收起
/// </summary>
public class NitrogenBottle : RoadItem
{
    public int nitroNum = 7;

    public override void BeHittedVirtual(int racerid)
    {
        base.BeHittedVirtual(racerid);
        // The item id is the object's name parsed as a long, so a non-numeric name throws
        // FormatException.
        RoadItemManager.Instance.BroadCastCollisionSigleton(long.Parse(_name), racerid, PropType.None, wpIndex);
    }

    public override void BeHitted()
    {
        base.BeHitted();
        InGameCtrl.Instance.carCtrl.UpdateNitroNum(nitroNum);
        MonoSingleton<EffectManager>.instance.PlayPickNitro(InGameCtrl.Instance.carCtrl.effectTransform, 1f);
        gameObject.SetActive(false);
    }

    public override void BeHittedVirtualAII(CarCtrl carCtrl)
    {
        base.BeHittedVirtualAII(carCtrl);
        gameObject.SetActive(false);
    }

    public override void BeHittedByOther(int n)
    {
        base.BeHittedByOther(n);
        gameObject.SetActive(false);
    }
}
