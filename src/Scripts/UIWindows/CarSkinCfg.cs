using System.Collections.Generic;
using UnityEngine;

/// <summary>The karts' paints and stickers, by kart index, read from the CarSkinCfg table in Resources.</summary>
public class CarSkinCfg
{
    public List<CarSkinInfo> mCarSkinInfo = new List<CarSkinInfo>();

    /// <summary>
    /// One row a colour: kart (its index in carnew), Category (2 paint, 1 sticker), id, FlowerNumber and its look.
    /// A kart's i-th paint and i-th sticker share its i-th skin: the paint gives the body and sticker colours, the
    /// sticker its texture. KartInfo takes the same rows as its colour lists.
    /// </summary>
    public void init()
    {
        mCarSkinInfo.Clear();
        TextAsset pText = Resources.Load<TextAsset>("CarSkinCfg");
        int nRows, nCols;
        using (GameDataTableParser p = new GameDataTableParser())
        {
            if (pText == null || !p.ReadTableFromBytes(pText.bytes, out nRows, out nCols, false))
                return;
            List<int> lstPaints = new List<int>(), lstStickers = new List<int>();
            for (int i = 0; i < nRows; i++)
            {
                int nKart = int.Parse(p.getItem("kart", i));
                while (mCarSkinInfo.Count <= nKart)
                {
                    mCarSkinInfo.Add(new CarSkinInfo());
                    lstPaints.Add(0);
                    lstStickers.Add(0);
                }
                bool bPaint = p.getItem("Category", i) == "2";
                int nIndex = bPaint ? lstPaints[nKart]++ : lstStickers[nKart]++;
                List<CarSkinInfo.Skin> lstSkin = mCarSkinInfo[nKart].CarSkin;
                while (lstSkin.Count <= nIndex)
                    lstSkin.Add(new CarSkinInfo.Skin());
                CarSkinInfo.Skin skin = lstSkin[nIndex];
                if (bPaint)
                {
                    skin.shen_Color = Core.hexToColor(p.getItem("shen_Color", i));
                    skin.shen_SpecColor = Core.hexToColor(p.getItem("shen_SpecColor", i));
                    skin.shen_Shininess = float.Parse(p.getItem("shen_Shininess", i));
                    skin.shen_ReflectColor = Core.hexToColor(p.getItem("shen_ReflectColor", i));
                    skin.tie_Color = Core.hexToColor(p.getItem("tie_Color", i));
                    skin.tie_EmissionColor = Core.hexToColor(p.getItem("tie_EmissionColor", i));
                }
                else
                {
                    skin.tie_MainTex = new Texture2D(1, 1) { name = p.getItem("tie_MainTex", i) };
                }
            }
        }
    }
}
