/*
 * When offsetAim differs from offset, checks the side being moved into through the parent CarCtrl
 * and, if CheckSide returns true, pulls offsetAim one offsetStep back toward offset.
 */
using UnityEngine;

/// <summary>
/// 在赛车的碰撞盒 car_cube 上：每个逻辑帧检查赛车正在变道的那一侧，撞到别的赛车就退回原车道
/// </summary>
public class CarCollision : MonoBehaviour
{
    private CarCtrl carCtrl;

    void Awake()
    {
        carCtrl = GetComponentInParent<CarCtrl>();
    }

    public void CheckSide()
    {
        // Equal offsets skip both checks.
        if (carCtrl.offsetAim < carCtrl.offset)//向右变道
        {
            if (carCtrl.CheckSide(1))
            {
                carCtrl.offsetAim += carCtrl.offsetStep;
            }
        }
        else if (carCtrl.offsetAim > carCtrl.offset)//向左变道
        {
            if (carCtrl.CheckSide(-1))
            {
                carCtrl.offsetAim -= carCtrl.offsetStep;
            }
        }
    }
}
