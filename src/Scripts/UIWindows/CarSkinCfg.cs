using System.Collections.Generic;
using UnityEngine;

/// <summary>The karts' paints and stickers, by kart index, read from the CarSkinCfg table in Resources.</summary>
public class CarSkinCfg
{
    public List<CarSkinInfo> mCarSkinInfo = new List<CarSkinInfo>();

    public void init()
    {
        mCarSkinInfo.Clear();
        TextAsset pText = Resources.Load<TextAsset>("CarSkinCfg");
        int nRows, nCols;
        using (GameDataTableParser p = new GameDataTableParser())
        {
            if (pText == null || !p.ReadTableFromBytes(pText.bytes, out nRows, out nCols, false))
                return;
            for (int i = 0; i < nRows; i++)
            {
                int nKart = int.Parse(p.getItem("kart", i));
                while (mCarSkinInfo.Count <= nKart)
                    mCarSkinInfo.Add(new CarSkinInfo());
                CarSkinInfo.Skin skin = new CarSkinInfo.Skin();
                skin.shen_Color = Core.hexToColor(p.getItem("shen_Color", i));
                skin.shen_SpecColor = Core.hexToColor(p.getItem("shen_SpecColor", i));
                skin.shen_Shininess = float.Parse(p.getItem("shen_Shininess", i));
                skin.shen_ReflectColor = Core.hexToColor(p.getItem("shen_ReflectColor", i));
                skin.tie_Color = Core.hexToColor(p.getItem("tie_Color", i));
                skin.tie_EmissionColor = Core.hexToColor(p.getItem("tie_EmissionColor", i));
                string strTex = p.getItem("tie_MainTex", i);
                if (!string.IsNullOrEmpty(strTex))
                    skin.tie_MainTex = new Texture2D(1, 1) { name = strTex };
                mCarSkinInfo[nKart].CarSkin.Add(skin);
            }
        }
    }
}
