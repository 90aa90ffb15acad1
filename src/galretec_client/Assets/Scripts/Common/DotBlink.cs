/*
 * Cycles the attached UILabel through one, two and three dots, advancing every 20 frames, so frame
 * 45 shows three.
 */
using UnityEngine;

public class DotBlink : MonoBehaviour
{
    UILabel dot;

    void Start()
    {
        dot = GetComponent<UILabel>();
    }

    void Update()
    {
        int idx = Time.frameCount / 20 % 3;
        if (idx == 0)
        {
            dot.text = ".";
        }
        else if (idx == 1)
        {
            dot.text = "..";
        }
        else if (idx == 2)
        {
            dot.text = "...";
        }

    }

}
