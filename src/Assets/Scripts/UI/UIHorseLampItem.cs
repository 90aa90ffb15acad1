/*
 * Cycles one lamp sprite through five colors to build a chase effect. index picks one of five
 * palettes, each the previous one rotated right by one place, so neighbouring lamps at the same
 * step show different colors. Arena lamps step every 0.3 s on their own timing. Other lamps step
 * at UIGameCity.instance.horseLamp_timetag, so they need that window to exist, and they speed up
 * while it rolls.
 */
using UnityEngine;

public class UIHorseLampItem : MonoBehaviour
{

    //大灯按顺序变换
    public int index;
    /// <summary>
    /// tag is the step position 0–4, wrapped by allColors.Length, so every palette must hold at
    /// least five colors.
    /// </summary>
    private int tag;
    public Color[] allColors = new Color[] {new Color(255/255.0f,210/255.0f,0/255.0f), new Color(0 / 255.0f, 255 / 255.0f, 11 / 255.0f), 
        new Color(0 / 255.0f, 162 / 255.0f, 255 / 255.0f), new Color(255 / 255.0f, 0 / 255.0f, 217 / 255.0f), new Color(255/255.0f, 0/255.0f, 13/255.0f)};
    public Color[] allColors1 = new Color[] {new Color(255 / 255.0f, 0 / 255.0f, 13 / 255.0f), new Color(255 / 255.0f, 210 / 255.0f, 0 / 255.0f),
        new Color(0 / 255.0f, 255 / 255.0f, 11 / 255.0f), new Color(0 / 255.0f, 162 / 255.0f, 255 / 255.0f), new Color(255 / 255.0f, 0 / 255.0f, 217 / 255.0f)};
    public Color[] allColors2 = new Color[] {new Color(255 / 255.0f, 0 / 255.0f, 217 / 255.0f), new Color(255 / 255.0f, 0f / 255.0f, 13 / 255.0f),
        new Color(255 / 255.0f, 210 / 255.0f, 0 / 255.0f), new Color(0 / 255.0f, 255 / 255.0f, 11 / 255.0f), new Color(0 / 255.0f, 162 / 255.0f, 255 / 255.0f)};
    public Color[] allColors3 = new Color[] {new Color(0 / 255.0f, 162 / 255.0f, 255 / 255.0f), new Color(255 / 255.0f, 0 / 255.0f, 217 / 255.0f),
        new Color(255 / 255.0f, 0f / 255.0f, 13 / 255.0f), new Color(255 / 255.0f, 210 / 255.0f, 0 / 255.0f), new Color(0 / 255.0f, 255 / 255.0f, 11 / 255.0f)};
    public Color[] allColors4 = new Color[] {new Color(0 / 255.0f, 255 / 255.0f, 11 / 255.0f), new Color(0 / 255.0f, 162 / 255.0f, 255 / 255.0f),
        new Color(255 / 255.0f, 0 / 255.0f, 217 / 255.0f), new Color(255 / 255.0f, 0 / 255.0f, 13 / 255.0f), new Color(255 / 255.0f, 210 / 255.0f, 0 / 255.0f)};
    [HideInInspector]
    private float horseLamp_time;
    public bool isArenaLamp;

    void Start()
    {
        horseLamp_time = Time.time;
    }
    void FixedUpdate()
    {
        if (isArenaLamp == true)
        {
            // Changes color only after more than 0.3 s have passed since the last change.
            if (horseLamp_time <= Time.time && Time.time- horseLamp_time>0.3f)
            {
                horseLamp_time = Time.time;
                SetLampColor();
                return;
            }
        }
        else
        {
            if (horseLamp_time <= Time.time )
            {
                // If the lamp is more than 0.5 s behind, it resyncs to now without changing color,
                // so a long pause does not cause a burst of steps. Otherwise it schedules the next
                // step horseLamp_timetag ahead, for example 0.05 s while a roll runs.
                if (Time.time - horseLamp_time > 0.5f)
                {
                    horseLamp_time = Time.time;
                }
                else
                {
                    horseLamp_time += UIGameCity.instance.horseLamp_timetag;
                    SetLampColor();
                }
            }
        }
    }

    private void SetLampColor()
    {

        // An index outside 0–4 leaves the color unchanged, but tag still advances.
        switch (index)
        {
            case 0:
                transform.GetComponent<UISprite>().color = allColors[tag];
                break;
            case 1:
                transform.GetComponent<UISprite>().color = allColors1[tag];
                break;
            case 2:
                transform.GetComponent<UISprite>().color = allColors2[tag];
                break;
            case 3:
                transform.GetComponent<UISprite>().color = allColors3[tag];
                break;
            case 4:
                transform.GetComponent<UISprite>().color = allColors4[tag];
                break;
            default:
                break;
        }

        tag++;
        if (tag >= allColors.Length)
        {
            tag = 0;
        }
    }
}
