/*
 * Moves a rocket effect from the player's kart effect transform along the kart's heading.
 */
using UnityEngine;

/// <summary>
/// 玩家发射火箭弹时的火箭拖尾：从自己的赛车处向前上方飞走，到时由 AutoDespawn 收回
/// </summary>
public class RocketFlayControl : MonoBehaviour
{
    public float flySpeed = 60;     //向前
    public float riseSpeed = 6;     //向上

    private bool isFlying;

    public void setFlayMessage()
    {
        Transform car = InGameCtrl.Instance.carCtrl.effectTransform;
        transform.position = car.position;
        transform.rotation = car.rotation;
        isFlying = true;
    }

    void Update()
    {
        if (isFlying)
        {
            // Both speeds are per second along the effect's own axes: y is up and z is forward.
            transform.Translate(0, riseSpeed * Time.deltaTime, flySpeed * Time.deltaTime, Space.Self);
        }
    }

    void OnDisable()
    {
        // Clearing the flag stops a reused instance from moving until setFlayMessage places it
        // again.
        isFlying = false;
    }
}
