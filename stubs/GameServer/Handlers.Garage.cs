// Stand-in for the game's servers: the garage's replies (karts, their stars and stones, parts, the warehouse, colours),
// computed from the request, the player state and the game's own tables under res/.
using System;
using System.Collections.Generic;
using System.IO;
using APP;

namespace GameServer
{
    public partial class Handlers
    {
        List<KartInfo> m_lstKartCfg;
        Dictionary<int, KartComponentTemplate> m_dictPartCfg;

        void RegisterGarage()
        {
            Register(11137, CarMessage);
            Register(11141, GrowPoint);
            Register(11133, UpgradeCarAttribute);
            Register(11135, UpgradeCarStair);
            Register(11016, BuyKart);
            Register(11004, AssembleKart);
            Register(11008, UpgradeMaterial);
            Register(11010, DestroyMaterial);
            Register(11012, ExpandStore);
            Register(11100, UnlockKartColor);
            Register(11102, ResetKartColor);
        }

        /// <summary>Reads a table of res/ (a path below it, no extension) row by row.</summary>
        void ReadTable(string strPath, Action<GameDataTableParser, int> pRow)
        {
            string strDir = Path.Combine(m_pServer.ResPath, Path.GetDirectoryName(strPath));
            string[] pFiles = Directory.GetFiles(strDir, Path.GetFileName(strPath) + ".*");
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine;
                if (pFiles.Length > 0 && p.ReadTableFromBytes(File.ReadAllBytes(pFiles[0]), out nLine, out _, false))
                    for (int i = 0; i < nLine; i++) pRow(p, i);
            }
        }

        /// <summary>The karts of table carnew, in its order.</summary>
        List<KartInfo> KartCfg
        {
            get
            {
                if (m_lstKartCfg == null)
                {
                    m_lstKartCfg = new List<KartInfo>();
                    ReadTable("configBundles/dt_cfg1/carnew", (p, i) => m_lstKartCfg.Add(KartInfo.Parse(p, i)));
                }
                return m_lstKartCfg;
            }
        }

        /// <summary>The components of table part, by id.</summary>
        Dictionary<int, KartComponentTemplate> PartCfg
        {
            get
            {
                if (m_dictPartCfg == null)
                {
                    m_dictPartCfg = new Dictionary<int, KartComponentTemplate>();
                    ReadTable("configBundles/dt_cfg1/part", (p, i) =>
                    {
                        KartComponentTemplate t = KartComponentTemplate.Parse(p, i);
                        if (t != null) m_dictPartCfg[t.TypeID] = t;
                    });
                }
                return m_dictPartCfg;
            }
        }

        /// <summary>The price of a colour of a kart (flg 1 paint, 2 sticker) from CarSkinCfg, or -1 when it has none such.</summary>
        int ColourPrice(int nKartId, int nFlg, int nColourId)
        {
            int nKartIndex = KartCfg.FindIndex(k => k.GetID() == nKartId), nPrice = -1;
            string strCategory = nFlg == 1 ? "2" : "1";
            ReadTable("Resources/CarSkinCfg", (p, i) =>
            {
                if (p.getItem("kart", i) == nKartIndex.ToString() && p.getItem("Category", i) == strCategory && p.getItem("id", i) == nColourId.ToString())
                    nPrice = int.Parse(p.getItem("FlowerNumber", i));
            });
            return nPrice;
        }

        /// <summary>A kart's star and stones as 11134/11136/11138 carry them: id, star, then each attribute's id and stones.</summary>
        void WriteKartStars(MemoryStream_LittleEndian ms, Kart k)
        {
            KartInfo pCfg = KartCfg.Find(c => c.GetID() == k.Id);
            ms.WriteInt(k.Id);
            ms.WriteByte((byte)k.Star);
            ms.WriteByte((byte)k.Stones.Length);
            for (int i = 0; i < k.Stones.Length; i++)
            {
                ms.WriteInt(int.Parse(pCfg.propertyID[i]));
                ms.WriteInt(k.Stones[i]);
            }
        }

        /// <summary>11137 → 11138, every owned kart's star and stones.</summary>
        void CarMessage(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)p.Karts.Count);
                foreach (Kart k in p.Karts) WriteKartStars(ms, k);
                pSession.Send(11138, ms.ToArray());
            }
        }

        /// <summary>11141 → 11142: six values the client skips, then the grow points.</summary>
        void GrowPoint(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                for (int i = 0; i < 6; i++) ms.WriteInt(0);
                ms.WriteInt(m_pServer.State.GrowPoints);
                pSession.Send(11142, ms.ToArray());
            }
        }

        /// <summary>A star reply (11134/11136): the result, and on success the kart's star and stones.</summary>
        byte[] StarReply(int nResult, Kart k)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)nResult);
                if (nResult == 0) WriteKartStars(ms, k);
                return ms.ToArray();
            }
        }

        /// <summary>11133 [kart, attribute] → 11134: one more stone on that attribute for the grow points of table carnew.
        /// 1 not owned, 2 the attribute is full, 3 grow points short.</summary>
        void UpgradeCarAttribute(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nKartId = pRequest.ReadInt();
            string strProperty = pRequest.ReadInt().ToString();
            PlayerState p = m_pServer.State;
            Kart k = p.Karts.Find(x => x.Id == nKartId);
            KartInfo pCfg = KartCfg.Find(c => c.GetID() == nKartId);
            int nAttr = pCfg == null ? -1 : Array.IndexOf(pCfg.propertyID, strProperty);
            int nResult = 0;
            if (k == null || nAttr < 0)
                nResult = 1;
            else if (k.Stones[nAttr] >= int.Parse(pCfg.highestStoneNum[nAttr]))
                nResult = 2;
            else
            {
                int nCost = int.Parse(pCfg.stoneTokenNumber[nAttr][k.Star * 6 + k.Stones[nAttr] + 1]);
                if (p.GrowPoints < nCost)
                    nResult = 3;
                else
                {
                    p.GrowPoints -= nCost;
                    k.Stones[nAttr]++;
                }
            }
            pSession.Send(11134, StarReply(nResult, k));
        }

        static bool AllStonesFull(Kart k, KartInfo pCfg)
        {
            for (int i = 0; i < k.Stones.Length; i++)
                if (k.Stones[i] < int.Parse(pCfg.highestStoneNum[i])) return false;
            return true;
        }

        /// <summary>11135 [kart] → 11136: the next star for its price in table carnew, once every attribute is full; the stones
        /// start again. 1 not owned, 2 the last star, 4 an attribute not full, 3 the price short; a paid star pushes 11029.</summary>
        void UpgradeCarStair(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nKartId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            Kart k = p.Karts.Find(x => x.Id == nKartId);
            KartInfo pCfg = KartCfg.Find(c => c.GetID() == nKartId);
            int nResult = 0;
            Records.Changed eChanged = Records.Changed.None;
            if (k == null || pCfg == null)
                nResult = 1;
            else if (k.Star + 1 >= pCfg.highestStar)
                nResult = 2;
            else if (!AllStonesFull(k, pCfg))
                nResult = 4;
            else
            {
                int nPriceId = int.Parse(pCfg.advancedConsumptionID[k.Star + 1]);
                int nPrice = int.Parse(pCfg.advancedConsumption[k.Star + 1]);
                if (p.Count(nPriceId) < nPrice)
                    nResult = 3;
                else
                {
                    eChanged = p.Take(nPriceId, nPrice);
                    k.Star++;
                    k.Stones = new int[k.Stones.Length];
                }
            }
            pSession.Send(11136, StarReply(nResult, k));
            if (nResult == 0)
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }

        /// <summary>11016 [kart] → 11017: a kart not owned yet for its price of table carnew (money or blueprints):
        /// [1][kart][money], or [0]. Blueprints spent push 11029.</summary>
        void BuyKart(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nKartId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            KartInfo pCfg = KartCfg.Find(c => c.GetID() == nKartId);
            bool bOk = pCfg != null && !p.Karts.Exists(x => x.Id == nKartId) && p.Count(pCfg.buyTokenId) >= pCfg.price;
            Records.Changed eChanged = Records.Changed.None;
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, bOk);
                if (bOk)
                {
                    eChanged = p.Take(pCfg.buyTokenId, pCfg.price);
                    Kart k = new Kart { Id = nKartId };
                    p.Karts.Add(k);
                    Records.WriteKart(ms, k);
                    Records.WriteMoney(ms, p.Money);
                }
                pSession.Send(11017, ms.ToArray());
            }
            if (eChanged != Records.Changed.None)
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }

        /// <summary>11004 [n × (uuid, kart or 0)] → 11005: each component taken off (0) or put on an owned kart, in the
        /// request's order, as n × (id, count, uuid, durability, kart); unknown ones are left out.</summary>
        void AssembleKart(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            int nArgs = pRequest.ReadShort();
            List<Part> lstDone = new List<Part>();
            for (int i = 0; i < nArgs; i++)
            {
                string strUuid = pRequest.ReadUTF8String();
                int nKartId = pRequest.ReadInt();
                Part part = p.Parts.Find(x => x.Uuid == strUuid);
                if (part == null || (nKartId != 0 && !p.Karts.Exists(k => k.Id == nKartId)))
                    continue;
                part.Kart = nKartId;
                lstDone.Add(part);
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)lstDone.Count);
                foreach (Part part in lstDone)
                {
                    ms.WriteInt(part.Id); ms.WriteShort(part.Cnt); ms.WriteUTF8String(part.Uuid);
                    ms.WriteShort(part.Durability); ms.WriteInt(part.Kart);
                }
                pSession.Send(11005, ms.ToArray());
            }
        }

        /// <summary>11008 [uuid, 1] → 11009: the component becomes the one it upgrades to in table part, for that
        /// row's cost: [1][money][parts], or [0] when it is the last or the cost is short.</summary>
        void UpgradeMaterial(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strUuid = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            Part part = p.Parts.Find(x => x.Uuid == strUuid);
            KartComponentTemplate t = null;
            bool bOk = part != null && PartCfg.TryGetValue(part.Id, out t) && t.nUpgradeToID != 0
                && Array.TrueForAll(t.pUpgradeCost, c => p.Count(c.nID) >= c.nCnt);
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)(bOk ? 1 : 0));
                if (bOk)
                {
                    foreach (IDCntPair c in t.pUpgradeCost) p.Take(c.nID, c.nCnt);
                    part.Id = t.nUpgradeToID;
                    Records.WriteMoney(ms, p.Money);
                    Records.WriteParts(ms, p);
                }
                pSession.Send(11009, ms.ToArray());
            }
        }

        /// <summary>11010 [uuid] → 11011: the component gone, [1][id, count, uuid, durability, kart], or [0] when unknown.</summary>
        void DestroyMaterial(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strUuid = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            Part part = p.Parts.Find(x => x.Uuid == strUuid);
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)(part == null ? 0 : 1));
                if (part != null)
                {
                    p.Parts.Remove(part);
                    ms.WriteInt(part.Id); ms.WriteShort(part.Cnt); ms.WriteUTF8String(part.Uuid);
                    ms.WriteShort(part.Durability); ms.WriteInt(part.Kart);
                }
                pSession.Send(11011, ms.ToArray());
            }
        }

        /// <summary>11012 [cells] → 11013 [money][cells]: 5 diamonds a warehouse cell, when there are enough.</summary>
        void ExpandStore(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            short nCells = pRequest.ReadShort();
            PlayerState p = m_pServer.State;
            if (nCells > 0 && p.Money.Diamonds >= AppConfig.g_nStoreCellUnlockDiamondCnt * nCells)
            {
                p.Money.Diamonds -= AppConfig.g_nStoreCellUnlockDiamondCnt * nCells;
                p.StoreCells += nCells;
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteMoney(ms, p.Money);
                ms.WriteShort(p.StoreCells);
                pSession.Send(11013, ms.ToArray());
            }
        }

        /// <summary>A colour reply (11101/11103): ok, flg, colour, kart, and the reason when refused.</summary>
        static byte[] ColourReply(bool bOk, int nFlg, int nColourId, int nKartId, string strErr)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, bOk);
                ms.WriteInt(nFlg); ms.WriteInt(nColourId); ms.WriteInt(nKartId);
                if (!bOk) ms.WriteUTF8String(strErr);
                return ms.ToArray();
            }
        }

        /// <summary>11100 [flg, colour, kart] → 11029 with the golden flowers spent, then 11101: a paint (1) or sticker (2)
        /// of an owned kart bought for its price in CarSkinCfg.</summary>
        void UnlockKartColor(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nFlg = pRequest.ReadInt(), nColourId = pRequest.ReadInt(), nKartId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            Kart k = p.Karts.Find(x => x.Id == nKartId);
            int nPrice = ColourPrice(nKartId, nFlg, nColourId);
            string strErr = null;
            if (k == null || nPrice < 0)
                strErr = "没有这种颜色";
            else if (nPrice == 0 || (nFlg == 1 ? k.Paints : k.Stickers).Contains(nColourId))
                strErr = "已经拥有";
            else if (p.Money.GoldenFlowers < nPrice)
                strErr = "金花不足";
            else
            {
                p.Money.GoldenFlowers -= nPrice;
                (nFlg == 1 ? k.Paints : k.Stickers).Add(nColourId);
                pSession.Send(11029, Records.AssetsChanged(p, Records.Changed.None));
            }
            pSession.Send(11101, ColourReply(strErr == null, nFlg, nColourId, nKartId, strErr));
        }

        /// <summary>11102 [flg, colour, kart] → 11103: the kart wears that paint or sticker, when it is free or bought.</summary>
        void ResetKartColor(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nFlg = pRequest.ReadInt(), nColourId = pRequest.ReadInt(), nKartId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            Kart k = p.Karts.Find(x => x.Id == nKartId);
            bool bOk = k != null && (ColourPrice(nKartId, nFlg, nColourId) == 0 || (nFlg == 1 ? k.Paints : k.Stickers).Contains(nColourId));
            if (bOk && nFlg == 1) k.Paint = nColourId;
            else if (bOk) k.Sticker = nColourId;
            pSession.Send(11103, ColourReply(bOk, nFlg, nColourId, nKartId, "还没有这种颜色"));
        }
    }
}
