/*
 * Keeps the player's inventory in three places: currency totals per id in a dictionary, skill
 * books as one shared counter, and every other item in one list. In that list, stackable items
 * hold a count and components appear once each. GetIdTye on each id decides which place an
 * operation touches, so adding, removing, counting and clearing all branch the same way. The
 * template dictionaries come from the caller and are only read here. IsFull compares the component
 * count with the unlocked cell count.
 */
using System;
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 我的仓库：货币、技能书、零件/图纸（叠加）和部件（各自独立），以及已开启的格子数
    /// </summary>
    public class MaterialStore
    {
        protected readonly Dictionary<int, KartComponentTemplate> m_dictComponentTemplate;
        protected readonly Dictionary<int, KartPartmentTemplate> m_dictPartmentTemplate;
        protected readonly Dictionary<int, int> m_dictMoney = new Dictionary<int, int>();
        protected readonly List<IKartMaterial> m_lstMaterial = new List<IKartMaterial>();
        protected int m_nUnlockCellCnt;
        /// <summary>
        /// Skill books of every id share this one counter.
        /// </summary>
        protected int m_nSkillPrintCnt;

        public MaterialStore(Dictionary<int, KartComponentTemplate> dictComponentTemplate, Dictionary<int, KartPartmentTemplate> dictPartmentTemplate)
        {
            m_dictComponentTemplate = dictComponentTemplate;
            m_dictPartmentTemplate = dictPartmentTemplate;
        }

        public int GetMoneyCount(int nTypeID)
        {
            int nCnt;
            // TryGetValue leaves nCnt at 0 for an unknown id, so an absent currency counts as
            // zero.
            m_dictMoney.TryGetValue(nTypeID, out nCnt);
            return nCnt;
        }

        public void SetMoneyCount(int nTypeID, int nCnt)
        {
            m_dictMoney[nTypeID] = nCnt;
        }

        public bool IsMaterialEnough(IDCntPair pPair)
        {
            return GetMaterialCount(pPair.nID) >= pPair.nCnt;
        }

        public int GetMaterialCount(int nTypeID)
        {
            switch (IKartMaterial.GetIdTye(nTypeID))
            {
                case KMType.Money:
                    return GetMoneyCount(nTypeID);
                case KMType.SkillPrint:
                    return m_nSkillPrintCnt;
            }
            // Stackable entries add their stored count and each component adds 1, e.g. three
            // components of one id give 3.
            int nCnt = 0;
            foreach (IKartMaterial pItem in m_lstMaterial)
            {
                if (pItem.TypeID == nTypeID)
                {
                    KartPartment pPartment = pItem as KartPartment;
                    nCnt += pPartment != null ? pPartment.m_nCnt : 1;
                }
            }
            return nCnt;
        }

        //nTypeID的最低位0xff表示所有，否则表示具体的材料
        public int FindMaterialLst(int nTypeID, List<IKartMaterial> lstResult, Predicate<IKartMaterial> predicate)
        {
            int nFound = 0;
            // A low byte of 0xff selects every item regardless of the rest of the id; matches are
            // appended to lstResult without clearing it.
            bool bAll = (nTypeID & 0xff) == 0xff;
            foreach (IKartMaterial pItem in m_lstMaterial)
            {
                if ((bAll || pItem.TypeID == nTypeID) && (predicate == null || predicate(pItem)))
                {
                    lstResult.Add(pItem);
                    nFound++;
                }
            }
            return nFound;
        }

        //遍历该id的材料，predicate返回false时停止
        public void TraverseMaterial(int nTypeID, Predicate<IKartMaterial> predicate)
        {
            foreach (IKartMaterial pItem in m_lstMaterial)
            {
                // Items of other ids never reach the predicate, and the first false return ends
                // the walk.
                if (pItem.TypeID == nTypeID && !predicate(pItem))
                {
                    return;
                }
            }
        }

        //遍历该大类的材料，predicate返回false时停止
        public void TraverseMaterialLst(KMType nType, Predicate<IKartMaterial> predicate)
        {
            foreach (IKartMaterial pItem in m_lstMaterial)
            {
                if (IKartMaterial.GetIdTye(pItem.TypeID) == nType && !predicate(pItem))
                {
                    return;
                }
            }
        }

        public List<IKartMaterial> GetMaterialLst(KMType nType)
        {
            return m_lstMaterial.FindAll((pItem) => IKartMaterial.GetIdTye(pItem.TypeID) == nType);
        }

        /// <summary>
        /// 按id生成物品模板（数量为0，部件没有uuid）；未知的部件id返回null
        /// </summary>
        public IKartMaterial CreateMaterialTemplate(int nTypeID)
        {
            // A component id needs a known template, otherwise null is returned. Any other id
            // yields a zero-count KartPartment, with a null template if the id is unknown.
            if (IKartMaterial.GetIdTye(nTypeID) == KMType.Component)
            {
                KartComponentTemplate pTemplate;
                if (!m_dictComponentTemplate.TryGetValue(nTypeID, out pTemplate))
                {
                    return null;
                }
                return new KartComponent(null, pTemplate, 0, null);
            }
            return CreatePartment(nTypeID, 0);
        }

        /// <summary>
        /// 该槽位（1..4）上没有装在赛车上的部件
        /// </summary>
        public List<IKartMaterial> GetComponentLst(int nSlotID)
        {
            return m_lstMaterial.FindAll((pItem) =>
            {
                KartComponent pComponent = pItem as KartComponent;
                return pComponent != null && pComponent.getCompentType() == nSlotID && pComponent.getOwner() == null;
            });
        }

        public int GetUnlockCellCnt()
        {
            return m_nUnlockCellCnt;
        }

        public void SetUnlockCellCnt(short nCnt)
        {
            m_nUnlockCellCnt = nCnt;
        }

        public int GetSkillPrintCnt()
        {
            return m_nSkillPrintCnt;
        }

        public void SetSkillPrintCnt(short nCnt)
        {
            m_nSkillPrintCnt = nCnt;
        }

        public IKartMaterial FindSinglePartment(int nTypeID)
        {
            // Skill books are not kept in the list, so this builds a fresh item that holds the
            // shared counter; changing that item leaves the counter unchanged.
            if (IKartMaterial.GetIdTye(nTypeID) == KMType.SkillPrint)
            {
                return CreatePartment(nTypeID, m_nSkillPrintCnt);
            }
            return m_lstMaterial.Find((pItem) => pItem.TypeID == nTypeID && pItem is KartPartment);
        }

        public KartComponent FindSingleComponent(string strUUID)
        {
            // Uses strUUID.Equals, so a null strUUID throws, and items whose GetUUID returns null
            // never match.
            return m_lstMaterial.Find((pItem) => strUUID.Equals(pItem.GetUUID())) as KartComponent;
        }

        /// <summary>
        /// 部件占满了已开启的格子
        /// </summary>
        public bool IsFull()
        {
            // Counts every stored component, fitted or not, against the unlocked cells.
            return GetMaterialLst(KMType.Component).Count >= m_nUnlockCellCnt;
        }

        public bool IsComponentEmpty()
        {
            return !m_lstMaterial.Exists((pItem) => pItem is KartComponent);
        }

        /// <summary>
        /// 部件直接加入；货币和技能书加到数量上；零件和图纸叠加到同id上
        /// </summary>
        public void AddMaterial(IKartMaterial pMaterial)
        {
            KartPartment pPartment = pMaterial as KartPartment;
            if (pPartment == null)
            {
                // Anything that is not a KartPartment, such as a component, is appended as is.
                m_lstMaterial.Add(pMaterial);
                return;
            }
            switch (IKartMaterial.GetIdTye(pPartment.TypeID))
            {
                case KMType.Money:
                    SetMoneyCount(pPartment.TypeID, GetMoneyCount(pPartment.TypeID) + pPartment.m_nCnt);
                    return;
                case KMType.SkillPrint:
                    m_nSkillPrintCnt += pPartment.m_nCnt;
                    return;
            }
            // A same-id stack absorbs the count and the incoming object is not stored, which keeps
            // one entry per stackable id for items added here.
            KartPartment pStored = FindSinglePartment(pPartment.TypeID) as KartPartment;
            if (pStored != null)
            {
                pStored.m_nCnt += pPartment.m_nCnt;
            }
            else
            {
                m_lstMaterial.Add(pPartment);
            }
        }

        public IKartMaterial CreatePartment(int nTypeID, int nCnt)
        {
            KartPartmentTemplate pTemplate;
            m_dictPartmentTemplate.TryGetValue(nTypeID, out pTemplate);
            return new KartPartment(nTypeID, nCnt, pTemplate);
        }

        public KartComponent CreateComponent(string strUUID, int nTypeID, short nDurability, KartInfo pOwner)
        {
            // The indexer throws KeyNotFoundException for an unknown id, unlike
            // CreateMaterialTemplate, which returns null.
            return new KartComponent(strUUID, m_dictComponentTemplate[nTypeID], nDurability, pOwner);
        }

        /// <summary>
        /// 部件按uuid移除；其它按数量扣除
        /// </summary>
        public void RemoveMaterial(int nTypeID, int nCnt, string[] pUUIDs)
        {
            if (pUUIDs != null)
            {
                // When UUIDs are given, nTypeID and nCnt are ignored and every item whose UUID is
                // in the array is removed.
                m_lstMaterial.RemoveAll((pItem) => Array.IndexOf(pUUIDs, pItem.GetUUID()) > -1);
                return;
            }
            switch (IKartMaterial.GetIdTye(nTypeID))
            {
                case KMType.Money:
                    // Subtracts without a floor, e.g. 5 minus 8 stores -3; the skill book counter
                    // below works the same way.
                    SetMoneyCount(nTypeID, GetMoneyCount(nTypeID) - nCnt);
                    return;
                case KMType.SkillPrint:
                    m_nSkillPrintCnt -= nCnt;
                    return;
            }
            KartPartment pStored = FindSinglePartment(nTypeID) as KartPartment;
            if (pStored != null)
            {
                pStored.m_nCnt -= nCnt;
                // A stack that reaches zero or below is dropped from the list; an id with no stack
                // is ignored.
                if (pStored.m_nCnt <= 0)
                {
                    m_lstMaterial.Remove(pStored);
                }
            }
        }

        /// <summary>
        /// 清掉nTypeMask（KMType的位）里的各大类
        /// </summary>
        public void ClearMaterial(int nTypeMask)
        {
            // Masks each item's KMType with nTypeMask, e.g. mask 8|4 removes components and parts.
            // Currency and skill books live outside the list and are cleared separately below.
            m_lstMaterial.RemoveAll((pItem) => ((int)IKartMaterial.GetIdTye(pItem.TypeID) & nTypeMask) != 0);
            if ((nTypeMask & (int)KMType.Money) != 0)
            {
                m_dictMoney.Clear();
            }
            if ((nTypeMask & (int)KMType.SkillPrint) != 0)
            {
                m_nSkillPrintCnt = 0;
            }
        }

        public void ClearAll()
        {
            m_lstMaterial.Clear();
            m_dictMoney.Clear();
            // Unlike ClearMaterial, this also zeroes the unlocked cell count; the template
            // dictionaries are kept.
            m_nUnlockCellCnt = 0;
            m_nSkillPrintCnt = 0;
        }

        public void InitStore()
        {
            // Seeds the three preset currency ids at 0 without clearing other currencies.
            SetMoneyCount(IKartMaterial.PrefabTypeID_Coin, 0);
            SetMoneyCount(IKartMaterial.PrefabTypeID_Diamond, 0);
            SetMoneyCount(IKartMaterial.PrefabTypeID_AoBi, 0);
        }
    }
}
