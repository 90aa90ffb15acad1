/*
 * Each LateUpdate places the camera at defaultPosition relative to its parent, adds a random
 * offset within shakeRange while the shake deadline lies ahead, and fixes its pitch. Init takes
 * the player's car, clears any shake and places the camera at once.
 */
using UnityEngine;

/// <summary>
/// 比赛相机（CarCameraRig 下）：AutoCam 把整个支架带到赛车处，这里摆相机在赛车后上方的位置和俯角，被导弹击中时抖动
/// </summary>
public class CameraCtrl : MonoBehaviour
{
    public static CarCtrl carCtrl;

    public Vector3 defaultPosition = new Vector3(0, 0.9f, -3.5f);   //相对支架的位置
    public float xRotation = 10;                                    //俯角
    public float shakeTime = 0.5f;
    public float shakeRange = 0.2f;

    private float fShakeEndTime;

    public void Init()
    {
        carCtrl = InGameCtrl.Instance.carCtrl;
        fShakeEndTime = 0;
        LateUpdate();
    }

    void LateUpdate()
    {
        Vector3 pos = defaultPosition;
        if (Time.time < fShakeEndTime)
        {
            pos += Random.insideUnitSphere * shakeRange;
        }
        transform.localPosition = pos;
        transform.localEulerAngles = new Vector3(xRotation, 0, 0);
    }

    //导弹击中时的相机抖动
    public void CarCollisionHitShockCameraAction()
    {
        // A hit during a shake restarts the full shakeTime rather than adding to it.
        fShakeEndTime = Time.time + shakeTime;
    }
}
