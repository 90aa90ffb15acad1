using System.Collections.Generic;
using UnityEngine;

/// <summary>The paints (body colours) and stickers one kart can wear, one entry each.</summary>
public class CarSkinInfo
{
    public class Skin
    {
        public Color shen_Color;
        public Color shen_SpecColor;
        public float shen_Shininess;
        public Color shen_ReflectColor;
        public Color tie_Color;
        public Color tie_EmissionColor;
        public Texture tie_MainTex;
    }

    public List<Skin> CarSkin = new List<Skin>();
}
