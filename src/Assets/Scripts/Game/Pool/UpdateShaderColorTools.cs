/*
 * Fades the _TintColor of every listed mesh from colors[0] to nextColors[0], timed from the last
 * SetShadeColor call.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyFrameWork;
public class UpdateShaderColorTools : MonoBehaviour
{
    public Color32[] colors;
    public Color32[] nextColors;
    private Color32 tagColor;
    private float time;

    public List<MeshRenderer> meshs = new List<MeshRenderer>();

    public float changeSpeed = 1f;
    public void SetShadeColor()
    {
        time = Time.time;
        tagColor = colors[0];
    }
    void Update()
    {
        // Color32.Lerp clamps t to 0..1, so with changeSpeed 2 the fade finishes 0.5 s after
        // SetShadeColor.
        tagColor = Color32.Lerp(colors[0], nextColors[0], (Time.time - time)*changeSpeed);
        for (int i = 0; i < meshs.Count; i++)
        {
            meshs[i].gameObject.SetActive(true);
            meshs[i].material.SetColor("_TintColor", tagColor);
        }
    }
}
