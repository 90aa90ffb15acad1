/*
 * Shows the trails for trailTime seconds after each OpenTrail call, with Update hiding them
 * afterwards, and shows the drift marks only while the absolute angle last given to activeShfiting
 * exceeds shiftingTheta.
 */
using UnityEngine;

/// <summary>
/// 赛车的尾迹（加速中变道时打开一会儿）和车身打滑时的漂移痕
/// </summary>
public class CarTailCreater : MonoBehaviour
{
    public GameObject[] trails;         //尾迹
    public GameObject[] shiftings;      //漂移痕
    public float trailTime = 0.5f;      //尾迹留存时间
    public float shiftingTheta = 0.1f;  //车身偏角超过它时显示漂移痕

    /// <summary>
    /// Time to hide the trails; 0 means none is pending.
    /// </summary>
    private float fCloseTime;

    public void OpenTrail()
    {
        // A second OpenTrail before then pushes the close time later.
        fCloseTime = Time.time + trailTime;
        SetActive(trails, true);
    }

    public void activeShfiting(float theta)
    {
        SetActive(shiftings, Mathf.Abs(theta) > shiftingTheta);
    }

    void Update()
    {
        if (fCloseTime > 0 && Time.time >= fCloseTime)
        {
            fCloseTime = 0;
            SetActive(trails, false);
        }
    }

    void SetActive(GameObject[] objs, bool active)
    {
        if (objs == null)
        {
            return;
        }
        foreach (GameObject obj in objs)
        {
            if (obj != null && obj.activeSelf != active)
            {
                obj.SetActive(active);
            }
        }
    }
}
