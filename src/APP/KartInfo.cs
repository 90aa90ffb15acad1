/*
 * Builds a kart's definition from one config table row and tracks its per-player state: lock flag,
 * current level, equipped components and paint/sticker colors. Parse fills the config fields,
 * derives one enhancement stage per star, creates the empty slot array and color lists, then
 * resets everything to locked. parseColorConfigRow adds colors afterwards. The UnLockFromSrv,
 * equip/unEquip and sortEquippedCompent methods then apply server state. Stats are read from
 * attributeValues in blocks of six entries per star, indexed by star and stone number. Upgrade and
 * component hints combine this state with AppConfig.g_pInfo material counts and the player level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace APP
{
	public class KartInfo
	{
		public const int nKartState_Lock = 0x2;//是否被锁住
		/// <summary>
		/// Bit flags for the kart; only nKartState_Lock is read or written here, through
		/// AppConfig.BitSet, BitClr and BitGet.
		/// </summary>
		protected int m_nState;
		/// <summary>
		/// Taken from the "id" column, defaulting to 0 if it does not parse; used as the key for
		/// FindResInfo.
		/// </summary>
		protected int m_nKartId;
		public string strClassId;
		//当前次元
		protected short m_nCurrentLv;
		/// <summary>
		/// 车型名称
		/// </summary>
		public string carName;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// 赛车等级
		/// </summary>
		public int racingCar;

		/// <summary>
		/// 是否被强化/是否可以被强化
		/// </summary>
		public bool isCanGrade;
		
		/// <summary>
		/// 次元石当前编号，《次元编号有几种，则数组长度就为几，如格式：1#1#1#1》
		/// </summary>
		public int[] stoneCurrNumber;

		/// <summary>
		/// 次元最高级别
		/// </summary>
		public string[] highestStoneNum;

		/// <summary>
		/// KartInfo中的四大属性
		/// </summary>
		public string[] propertyID;

		/// <summary>
		/// 属性值，《自上而下依次为：0#0#0#0》
		/// </summary>
		string[] pAttributeValuesTool;
		/// <summary>
		/// One array per attribute: comma-split values in blocks of six per star, so entry
		/// 6*star+stone is that attribute at that star and stone count.
		/// </summary>
		public string[][] attributeValues;


		/// <summary>
		/// 各次元石对应的材料id和数量《格式：（id,number)#(id,number)#(id,number)#(id,number)》
		/// </summary>
		public string[][] stoneTokenIds;
		/// <summary>
		/// One comma-split array per stone, from the hash-separated "stoneTokenNumber" column.
		/// </summary>
		public string[][] stoneTokenNumber;

		/// <summary>
		/// KartClass.cfg表里的id
		/// </summary>
		public string carClass;

		/// <summary>
		/// 改造芯片/解锁时消耗的材料id及数量 
		/// </summary>
		public int buyTokenId;
		public int price;

		/// <summary>
		/// 进阶需要检测的条件（数据库升级条件ID）
		/// </summary>
		public bool whetherAdvanced;
		public int advancedNumber;

		/// <summary>
		/// 进阶需要消耗的材料ID No and Amount
		/// </summary>
		public string[] advancedConsumptionID;
		/// <summary>
		/// Parallel to advancedConsumptionID: entry i is the amount of material
		/// advancedConsumptionID[i] needed for star stage i.
		/// </summary>
		public string[] advancedConsumption;

		/// <summary>
		/// 本赛车初星
		/// </summary>
		public int initialStar;

		/// <summary>
		/// 最高星级
		/// </summary>
		public int highestStar;

		/// <summary>
		/// 赛车属性
		/// </summary>
		public KartAttribute carAttr;

		/// <summary>
		/// One entry per star, highestStar long; IsMaxLevel compares the level against its length,
		/// and the last entry serves as the maximum for GetAttribute_percent.
		/// </summary>
		protected ItemEnhancementCfg[] m_pEnhancement;
		protected IDCntPair m_unlockPrint;
		/// <summary>
		/// Filled from the "buyTokenId" (id) and "Price" (count) columns; fields that do not parse
		/// stay 0.
		/// </summary>
		protected IDCntPair m_unlockMoney;

		/// <summary>
		/// Four slots; after sortEquippedCompent, slot i holds the component whose type is i+1, or
		/// null.
		/// </summary>
		protected KartComponent[] pEquipment;
		/// <summary>
		/// A paint or sticker choice for its owning kart: a free color (price 0) on an unlocked
		/// kart starts unlocked, and every other color starts locked until UnlockClr.
		/// </summary>
		public class KartColor
		{
			public const int nState_Locked = 0x0;

			public KartColor(int id,int price,KartInfo pKart)
			{
				m_pKart=pKart;
				nPrice=price;
				nTypeID=id;
				ClearState();
			}
			public readonly int nPrice;
			public readonly int nTypeID;
			protected int m_nState;
			protected KartInfo m_pKart;
			public ResInfo FindResInfo()
			{
				// Color ids are looked up in the same resource table as kart ids.
				return AppConfig.g_pInfo.FindResInfo(nTypeID);
			}
			public void ClearState()
			{
				// Depends on the owner's lock flag, so the kart's lock state must be settled
				// before this is called; ClearKartState and clearColorState rely on that order.
				if(nPrice==0 &&
					!m_pKart.IsLocked())
					UnlockClr();
				else
					m_nState=nState_Locked;
			}
			public void UnlockClr()
			{
				// Any value other than nState_Locked (0) counts as unlocked.
				m_nState=1;
			}
			public bool Islocked()
			{
				return (m_nState==nState_Locked);
			}
			public bool Locked
			{
				get
				{
					return Islocked();
				}
			}
			public bool GetAsSticker(out string res)
			{
				ResInfo refInfo=FindResInfo();
				
				if(refInfo==null ||
					string.IsNullOrEmpty(refInfo.strResID))
				{
					res=string.Empty;
					return false;
				}
				
				res=refInfo.strResID;
				
				return true;
			}
			public bool GetAsPaint(out string Color,
				out string SpecColor,
				out float fShininess,
				out string ReflectColor,
				out string Color2,
				out string EmissionColor)
			{
				ResInfo refInfo=FindResInfo();
				
				string[] tokens=null;
				// The resource string must hold exactly six comma-separated fields, for example
				// "a,b,0.5,c,d,e" gives fShininess 0.5; any other count empties every output and
				// returns false.
				if(refInfo!=null &&
					!string.IsNullOrEmpty(refInfo.strResID))
					tokens=refInfo.strResID.Split(CfgStrSeparator.g_strComma);
				
				if(tokens==null || tokens.Length!=6)
				{
					Color=string.Empty;
					SpecColor=string.Empty;
					fShininess=0.0f;
					ReflectColor=string.Empty;
					Color2=string.Empty;
					EmissionColor=string.Empty;
					
					return false;
				}
				
				Color=tokens[0];
				SpecColor=tokens[1];
				// float.Parse throws if the third field is not a number; the field count check
				// does not guard against that.
				fShininess=float.Parse(tokens[2]);
				ReflectColor=tokens[3];
				Color2=tokens[4];
				EmissionColor=tokens[5];
				
				return true;
			}
		}

		/// <summary>
		/// The selected paint and sticker; null means none is selected, which the index properties
		/// report as -1.
		/// </summary>
		protected KartColor m_pCurrentPaint;
		protected KartColor m_pCurrentSticker;

		/// <summary>
		/// Filled by parseColorConfigRow; a row with Category 2 goes to the paint list and Category
		/// 1 to the sticker list.
		/// </summary>
		protected List<KartColor> m_lstClrPaint;
		protected List<KartColor> m_lstClrSticker;
		
		/// <summary>
		/// Instances are created only through Parse, which sets every collection the other methods
		/// use.
		/// </summary>
		protected KartInfo()
		{
		}

		public short GetLevel()
		{
			return m_nCurrentLv;
		}
		//Kart next level check
		public bool IsMaxLevel()
		{
			// For example, with highestStar 5 there are five stages, so level 5 and above counts
			// as maximum.
			return (m_nCurrentLv>=m_pEnhancement.Length);
		}
		//for prices
		public IDCntPair Price
		{
			get
			{
				return m_unlockMoney;
			}
		}
		//for item component
		public bool IsComponentReplaceable(int nMatSmallType)
		{
			AppConfig _pConfig=AppConfig.g_pInfo;
			// Material small types 1 to 4 map to slots 0 to 3; any other value falls outside the
			// four-slot array.
			KartComponent pTmpComponent=pEquipment[nMatSmallType-1];
			
			if(pTmpComponent==null)
			{
				return _pConfig.HaveFreeComponent(nMatSmallType);
			}
			
			List<IKartMaterial> lstMat=AppConfig.g_pInfo.GetComponentLst(nMatSmallType);
			foreach(IKartMaterial pComp in lstMat)
			{
				// A configured component that compares greater than the equipped one is treated as
				// a possible replacement.
				if(pComp.CompareTo(pTmpComponent)>0)
				{
					return true;
				}
			}
			
			return false;
		}
		public bool TipAnyComponent()
		{
			// Checks the four slots and stops at the first one that TipComponentSolt reports as
			// actionable (1).
			for(int i=0;i<4;++i)
			{
				if(TipComponentSolt(i)>0)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public IKartMaterial CreateSoltWorstMaterial(int nSolt)
		{
			int[] nMatSubTypes=new int[]{
				201101,
				202101,
				203101,
				204101,
			};
			
			// nSolt must be 0 to 3 to index this table of four material subtypes.
			return AppConfig.g_pInfo.CreateMaterialTemplate(nMatSubTypes[nSolt]);
		}
		
		public int TipComponentSolt(int nSolt)
		{
			// Result: 1 means something can be done (a free part for an empty slot, or an upgrade
			// or replacement), 0 means the slot is equipped with nothing to do, and -1 means the
			// slot is empty with no free part.
			int nRetTip=-1;
			
			int nMaterialType=nSolt+1;
			
			KartComponent pKComp=pEquipment[nSolt];
			
			if(pKComp==null)
			{
				if(AppConfig.g_pInfo.HaveFreeComponent(nMaterialType))
				{
					nRetTip=1;
				}else
					nRetTip=-1;
			}else
			{
				//try to upgrade it
				if(pKComp.IsUpgradeable()||
					IsComponentReplaceable(nMaterialType))
				{
					nRetTip=1;
				}else
					nRetTip=0;
			}
			
			return nRetTip;
		}
		public int GetComponentSoltUnlockLevel(int nComponentIndex)
		{
			int nLevelRequired=0;
			// Slot 0 needs level 0, and slots 1, 2 and 3 need levels 4, 6 and 8; any other index
			// also returns 0.
			switch(nComponentIndex)
			{
			case 0x00://0 is always unlocked
			{
				
				break;
			}
			case 0x01://4
			{
				nLevelRequired=4;
				break;
			}
			case 0x02://6
			{
				nLevelRequired=6;
				break;
			}
			case 0x03://8
			{
				nLevelRequired=8;
				break;
			}
			default:
				break;
			}
			
			return nLevelRequired;
		}
		public bool IsComponentSoltUnlocked(int nComponentIndex)
		{
			int nLevelRequired=GetComponentSoltUnlockLevel(nComponentIndex);
			
			// For example, at PlayerLevel 5, slots 0 and 1 are open and slots 2 and 3 are not.
			return (AppConfig.g_pInfo.PlayerLevel>=nLevelRequired);
		}
		public KartComponent GetComponentBySlotIndex(int nSlot)
		{
			return pEquipment[nSlot];
		}
		
		public ResInfo GetResInfo()
		{
			return AppConfig.g_pInfo.FindResInfo(m_nKartId);
		}
		public int GetID()
		{
			return m_nKartId;
		}
		public void ClearKartState()
		{
			// Setting the lock flag before the color resets matters: each KartColor.ClearState
			// checks IsLocked, so colors are reset against a locked kart.
			AppConfig.BitSet(ref m_nState,nKartState_Lock);//default locked
			
			foreach(KartColor kc in m_lstClrPaint)
				kc.ClearState();
			
			foreach(KartColor kc in m_lstClrSticker)
				kc.ClearState();
			
			m_pCurrentPaint=null;
			m_pCurrentSticker=null;
		}

		public bool IsLocked()
		{
			return AppConfig.BitGet(m_nState,nKartState_Lock);
		}
		public static KartInfo Parse(GameDataTableParser pParser,int nRowIndex)
		{
			// The protected constructor leaves every collection null, and the steps below fill
			// them before any method that reads them is called.
			KartInfo pKart=new KartInfo();
			
			#region B_SrvClt
			pKart.carName=pParser.getItem("CarName",nRowIndex);
			pKart.name=pParser.getItem("Name",nRowIndex);
			pKart.racingCar=int.Parse(pParser.getItem("RacingCar",nRowIndex));
			string strLv=pParser.getItem("CurrentLevel",nRowIndex);
			// Hash-separated stone counts, one per stone; these are the stone part of the stat
			// index used by GetAttribute.
			string[] strLvVec=strLv.Split(CfgStrSeparator.g_strHash);
			
			pKart.stoneCurrNumber=new int[strLvVec.Length];
			
			for(int i=0;i<strLvVec.Length;i++)
			{
				pKart.stoneCurrNumber[i]=int.Parse(strLvVec[i]);
			}
			
			pKart.highestStoneNum=pParser.getItem("HighestLevel",nRowIndex).Split(CfgStrSeparator.g_strHash);
			
			pKart.propertyID=pParser.getItem("PropertyID",nRowIndex).Split(CfgStrSeparator.g_strComma);
			pKart.pAttributeValuesTool=pParser.getItem("attributeValues",nRowIndex).Split(CfgStrSeparator.g_strHash);
			
			pKart.attributeValues=new string[pKart.pAttributeValuesTool.Length][];
			
			for(int i=0;i<pKart.pAttributeValuesTool.Length;i++)
			{
				pKart.attributeValues[i]=pKart.pAttributeValuesTool[i].Split(CfgStrSeparator.g_strComma);
				// Pairs group i with propertyID[i], so propertyID needs at least as many
				// comma-separated entries as attributeValues has hash-separated groups.
				pKart.carAttr.ParseByRENNOVEX(pKart.propertyID[i],pKart.pAttributeValuesTool[i]);
			}
			
			string[] stroneTokens=pParser.getItem("stoneTokenId",nRowIndex).Split(CfgStrSeparator.g_strHash);
			
			string[] stoneLimits=pParser.getItem("stoneTokenNumber",nRowIndex).Split(CfgStrSeparator.g_strHash);
			
			pKart.stoneTokenNumber=new string[stoneLimits.Length][];
			
			for(int i=0;i<stoneLimits.Length;i++)
			{
				pKart.stoneTokenNumber[i]=stoneLimits[i].Split(CfgStrSeparator.g_strComma);
			}
			
			pKart.carClass=pParser.getItem("Class",nRowIndex);
			// buyTokenId and Price are read twice: int.Parse here throws on bad input, while the
			// TryParse near the end fills m_unlockMoney and leaves 0 on failure.
			pKart.buyTokenId=int.Parse(pParser.getItem("buyTokenId",nRowIndex));
			pKart.price=int.Parse(pParser.getItem("Price",nRowIndex));
			
			pKart.advancedConsumptionID=pParser.getItem("AdvancedConsumptionID",nRowIndex).Split(CfgStrSeparator.g_strHash);
			pKart.advancedConsumption=pParser.getItem("AdvancedConsumption",nRowIndex).Split(CfgStrSeparator.g_strHash);
			
			pKart.initialStar=int.Parse(pParser.getItem("Initial",nRowIndex));
			pKart.highestStar=int.Parse(pParser.getItem("Highest",nRowIndex));
			#endregion
			pKart.m_pEnhancement=new ItemEnhancementCfg[pKart.highestStar];
			for(int i=0;i<pKart.highestStar;i++)
			{//a star stage: its attributes with every stone full, and what reaching it costs
				pKart.m_pEnhancement[i]=new ItemEnhancementCfg();
				// For example, star stage 2 with highestStoneNum[0] = "5" reads entry 6*2+5 = 17
				// of the first attribute's values.
				pKart.m_pEnhancement[i].m_bonusAttr.fAttr_mxspeed=float.Parse(pKart.attributeValues[0][6*i+int.Parse(pKart.highestStoneNum[0])]);
				pKart.m_pEnhancement[i].m_bonusAttr.fAttr_accspeed=float.Parse(pKart.attributeValues[1][6*i+int.Parse(pKart.highestStoneNum[1])]);
				pKart.m_pEnhancement[i].m_bonusAttr.fAttr_control=float.Parse(pKart.attributeValues[2][6*i+int.Parse(pKart.highestStoneNum[2])]);
				pKart.m_pEnhancement[i].m_bonusAttr.fAttr_nitro=float.Parse(pKart.attributeValues[3][6*i+int.Parse(pKart.highestStoneNum[3])]);
				// Each stage gets a single cost pair, so both advanced consumption columns need at
				// least highestStar hash-separated entries.
				pKart.m_pEnhancement[i].m_pConsumptionCfg=new IDCntPair[]{new IDCntPair(int.Parse(pKart.advancedConsumptionID[i]),int.Parse(pKart.advancedConsumption[i]))};
			}
			pKart.pEquipment=new KartComponent[4];
			pKart.m_lstClrPaint=new List<KartColor>();
			pKart.m_lstClrSticker=new List<KartColor>();
			pKart.m_pCurrentPaint=null;
			pKart.m_pCurrentSticker=null;

			// Runs only after the color lists exist, because ClearKartState iterates over them.
			pKart.ClearKartState();

			int.TryParse(pParser.getItem("id",nRowIndex),out pKart.m_nKartId);
			short.TryParse(pParser.getItem("stoneNumber",nRowIndex),out pKart.m_nCurrentLv);
			
			// Levels below 1, including a stoneNumber that does not parse, are raised to 1, which
			// keeps m_nCurrentLv-1 a valid enhancement index.
			if(pKart.m_nCurrentLv<1)
				pKart.m_nCurrentLv=1;
			pKart.strClassId=pParser.getItem("Class",nRowIndex);
			
			int.TryParse(pParser.getItem("buyTokenId",nRowIndex),out pKart.m_unlockMoney.nID);
			int.TryParse(pParser.getItem("Price",nRowIndex),out pKart.m_unlockMoney.nCnt);
			
			return pKart;
		}
		public KartAttribute GetAttribute(int nFlg)
		{
			KartAttribute _pAttr;
			_pAttr=new KartAttribute();
			
			// The index uses the initial star and the current stone number per attribute; for
			// example, initialStar 1 and stone 3 read entry 6*1+3 = 9.
			_pAttr.fAttr_mxspeed+=float.Parse(attributeValues[0][6*initialStar+stoneCurrNumber[0]]);
			_pAttr.fAttr_accspeed+=float.Parse(attributeValues[1][6*initialStar+stoneCurrNumber[1]]);
			_pAttr.fAttr_control+=float.Parse(attributeValues[2][6*initialStar+stoneCurrNumber[2]]);
			_pAttr.fAttr_nitro+=float.Parse(attributeValues[3][6*initialStar+stoneCurrNumber[3]]);
			
			return _pAttr;
		}
		public int CalcCompetition()
		{
			return GetAttribute(0).CalcCompetition();
		}
		public KartAttribute GetAttribute_percent()
		{
			KartAttribute _pAttr=GetAttribute(0);
			// Each stat becomes a fraction of the last stage's maximum; for example, a top speed
			// of 120 against a maximum of 200 gives 0.6.
			KartAttribute _pMax=m_pEnhancement[m_pEnhancement.Length-1].m_bonusAttr;//the last one is the max
			
			_pAttr.fAttr_accspeed/=_pMax.fAttr_accspeed;
			_pAttr.fAttr_control/=_pMax.fAttr_control;
			_pAttr.fAttr_mxspeed/=_pMax.fAttr_mxspeed;
			_pAttr.fAttr_nitro/=_pMax.fAttr_nitro;
			
			return _pAttr;
		}
		internal bool UnLockFromSrv(short kartLv,int nCurClrIndex_Paint,int nCurClrIndex_Sticker,int[] pUnlocked_ClrPaint,int[] pUnlocked_ClrSticker)
		{
			// The lock flag is cleared before the colors are reset, so free colors come back
			// unlocked; on a locked kart they would all stay locked.
			AppConfig.BitClr(ref m_nState,nKartState_Lock);
			m_nCurrentLv=kartLv;
			clearColorState();
			// A null list counts as empty; listed ids go to paint (type 1) or sticker (type 2),
			// and ids with no matching color are ignored.
			foreach(int nClrId in pUnlocked_ClrPaint??new int[0])
				ColorUnlock(nClrId,1);
			foreach(int nClrId in pUnlocked_ClrSticker??new int[0])
				ColorUnlock(nClrId,2);
			// A value of 0 keeps the selection made by clearColorState; any other value is matched
			// against nTypeID by ColorReset, and the selection becomes null if no color matches.
			if(nCurClrIndex_Paint!=0)
				ColorReset(nCurClrIndex_Paint,1);
			if(nCurClrIndex_Sticker!=0)
				ColorReset(nCurClrIndex_Sticker,2);
			
			return true;
		}
		internal void clearEquippedComponents()
		{
			for(int i=0;i<pEquipment.Length;++i)
			{
				pEquipment[i]=null;
			}
		}
		internal void equipCompentFromSrv(KartComponent pCompent)
		{
			// Places the component in the first empty slot regardless of its type;
			// sortEquippedCompent moves it to its typed slot. If all four slots are full, the
			// component is neither stored nor given an owner.
			for(int i=0;i<pEquipment.Length;++i)
			{
				if(pEquipment[i]==null)
				{
					pCompent.setOwner(this);
					
					pEquipment[i]=pCompent;
					
					break;
				}
			}
		}
		internal void unEquipCompentFromSrv(KartComponent pCompent)
		{
			for(int i=0;i<pEquipment.Length;++i)
			{
				// Matching is by reference, and only the first matching slot is cleared.
				if(pEquipment[i]==pCompent)
				{
					pEquipment[i]=null;
					
					break;
				}
			}
			
			// The owner is cleared even when the component was not found in any slot.
			if(pCompent!=null)
				pCompent.setOwner(null);
		}
		//make it hit the position
		protected int component2SlotIndex(KartComponent pComponent)
		{
			int nCompType=pComponent.getCompentType();
			
			// For example, a component of type 1 maps to slot 0.
			int nTypeIndex=nCompType-1;
			
			return nTypeIndex;
		}
		internal void sortEquippedCompent()
		{
			KartComponent pComp1=null;//TYPE_NITRO
			KartComponent pComp2=null;//TYPE_MICRO_BATTERY
			KartComponent pComp3=null;//TYPE_IMPULSE_BATTERY
			KartComponent pComp4=null;//TYPE_ELECTROMAGNETIC_BATTERY
			
			KartComponent _pTmp;
			
			for(int i=0;i<pEquipment.Length;++i)
			{
				_pTmp=pEquipment[i];
				
				if(_pTmp==null)
					continue;
				
				// If two components share a type, the one in the later slot wins and the earlier
				// one is left out of the array.
				switch(_pTmp.getCompentType())
				{
				case 1:
					{
						pComp1=_pTmp;
						break;
					}
				case 2:
					{
						pComp2=_pTmp;
						break;
					}
				case 3:
					{
						pComp3=_pTmp;
						break;
					}
				case 4:
					{
						pComp4=_pTmp;
						break;
					}
				default:
					{
						//rogue
						_pTmp.setOwner(null);
						
						break;
					}
				}
			}
			
			pEquipment[0]=pComp1;
			pEquipment[1]=pComp2;
			pEquipment[2]=pComp3;
			pEquipment[3]=pComp4;
		}
		public bool IsUpgradeable()
		{
			if(IsLocked())
				return false;
			
			if(IsMaxLevel())
				return false;
			
			// For example, at level 2 the cost comes from stage 1; IsMaxLevel above keeps this
			// index below the array length.
			int nEhanceTarget=m_nCurrentLv-1;//current is a little earlier than the next
			
			if(nEhanceTarget>=m_pEnhancement.Length)
				return false;
			
			IDCntPair[] pUpgradeCost=m_pEnhancement[nEhanceTarget].m_pConsumptionCfg;
			
			if(pUpgradeCost==null)
				return false;
			
			AppConfig _pConfig=AppConfig.g_pInfo;
			
			for(int i=0;i<pUpgradeCost.Length;++i)
			{
				// All cost entries must be covered; the first shortfall returns false.
				if(!_pConfig.IsMaterialEnough(pUpgradeCost[i]))
					return false;
			}
			
			return true;
		}
		public List<ItemUpgradeObj> GetEnhanceMaterialLst()
		{
			// Uses the same stage as IsUpgradeable but skips the lock and maximum checks.
			int nEhanceTarget=m_nCurrentLv-1;//current is a little earlier than the next
			
			IDCntPair[] pUpgradeCost=m_pEnhancement[nEhanceTarget].m_pConsumptionCfg;
			
			return getConsumptionDetail(pUpgradeCost);
		}
		protected List<ItemUpgradeObj> getConsumptionDetail(IDCntPair[] pConsumptions)
		{
			return IKartMaterial.GetConsumptionDetail(pConsumptions,null);
		}
		public bool GetUnLockBlueprint(out int nBpId,out int nCurrentCnt,out int nTargetCnt)
		{
			nTargetCnt=m_unlockPrint.nCnt;
			nBpId=m_unlockPrint.nID;
			nCurrentCnt=AppConfig.g_pInfo.GetMaterialCount(m_unlockPrint.nID);
			
			// The out values are filled even when the id is not a blueprint; the return value says
			// whether it is one.
			return (IKartMaterial.GetIdTye(m_unlockPrint.nID)==KMType.KartPrint);
		}
		public bool GetUnLockMoney(out int nMoney,out int nCnt)
		{
			nMoney=m_unlockMoney.nID;
			nCnt=m_unlockMoney.nCnt;
			
			return (IKartMaterial.GetIdTye(m_unlockMoney.nID)==KMType.Money);
		}
		//for color
		public void parseColorConfigRow(GameDataTableParser pParse,int nIndex)
		{
			int nCategory=int.Parse(pParse.getItem("Category",nIndex));
			KartColor kcTmp=new KartColor(int.Parse(pParse.getItem("id",nIndex)),int.Parse(pParse.getItem("FlowerNumber",nIndex)),this);
			
			// Category numbering here (1 sticker, 2 paint) is the reverse of the nType used by
			// ColorUnlock and ColorReset (1 paint, 2 sticker); rows with any other category are
			// dropped.
			if(nCategory==1)
			{//sticker
				m_lstClrSticker.Add(kcTmp);
			}else if(nCategory==2)
			{//paint
				m_lstClrPaint.Add(kcTmp);
			}
		}
		public void GetRandomColorId(out int nPaintId,out int nStickerID)
		{
			if(m_lstClrPaint.Count==0)
			{
				nPaintId=0;
			}else
			{
				// UnityEngine.Random.Range with int bounds excludes the upper bound, so any paint
				// index can be picked.
				KartColor tmpClr=m_lstClrPaint[UnityEngine.Random.Range(0,m_lstClrPaint.Count)];
				
				nPaintId=tmpClr.nTypeID;
			}
			
			if(m_lstClrSticker.Count==0)
			{
				nStickerID=0;
			}else
			{
				// The range starts at -1, so with 3 stickers there are 4 outcomes, one of which
				// (-1) gives sticker id 0, meaning no sticker.
				int nRamdIndex=UnityEngine.Random.Range(-1,m_lstClrSticker.Count);//sticker could be negative
				
				if(nRamdIndex<0)
				{
					nStickerID=0;
				}else
				{
					KartColor tmpClr=m_lstClrSticker[nRamdIndex];
					
					nStickerID=tmpClr.nTypeID;
				}
			}
		}
		public KartColor ColorUnlock(int colorId,int nType)
		{
			List<KartColor> tmpCltList=null;
			
			if(nType==1)
			{
				tmpCltList=m_lstClrPaint;
			}else if(nType==2)
			{
				tmpCltList=m_lstClrSticker;
			}
			
			if(tmpCltList==null)
				return null;
			
			// The first color with a matching id is unlocked; a later duplicate with the same id
			// is untouched.
			KartColor tmpClt=tmpCltList.Find((KartColor c)
			                                 =>{
				return c.nTypeID==colorId;
			}
			                                 );
			
			if(tmpClt==null)
				return null;
			
			tmpClt.UnlockClr();
			
			return tmpClt;
		}
		public KartColor ColorReset(int colorId,int nType)
		{
			if(nType==1)
			{//paint
				// A missing id sets the selection to null rather than keeping the old one.
				m_pCurrentPaint=m_lstClrPaint.Find((KartColor c)
				                                   =>{
					return c.nTypeID==colorId;
				}
				                                   );
				
				return m_pCurrentPaint;
			}else if(nType==2)
			{//sticker
				m_pCurrentSticker=m_lstClrSticker.Find((KartColor c)
				                                       =>{
					return c.nTypeID==colorId;
				}
				                                       );
				
				return m_pCurrentSticker;
			}
			
			return null;
		}
		protected void clearColorState()
		{
			foreach(KartColor clr in m_lstClrPaint)
			{
				clr.ClearState();
			}
			
			foreach(KartColor clr in m_lstClrSticker)
			{
				clr.ClearState();
			}
			
			// The first unlocked color becomes current; if none is unlocked, the previous
			// selection is kept.
			foreach(KartColor clr in m_lstClrPaint)
			{
				if(!clr.Islocked())
				{
					m_pCurrentPaint=clr;
					break;
				}
			}
			
			foreach(KartColor clr in m_lstClrSticker)
			{
				if(!clr.Islocked())
				{
					m_pCurrentSticker=clr;
					break;
				}
			}
		}
		
		public int ClrCurrentIndex_Paint
		{
			get
			{
				if(m_pCurrentPaint==null)
				{
					return -1;
				}else
				{
					// Matches by reference, so this is the selected color's position in the list.
					return m_lstClrPaint.FindIndex((KartColor clr)
					                               =>{
						return clr==m_pCurrentPaint;
					}//predicate
					                               );
				}
			}
		}
		public int ClrCurrentIndex_Sticker
		{
			get
			{
				if(m_pCurrentSticker==null)
				{
					return -1;
				}else
				{
					return m_lstClrSticker.FindIndex((KartColor clr)
					                                 =>{
						return clr==m_pCurrentSticker;
					}//predicate
					                                 );
				}
			}
		}
		public KartColor ClrCurrent_Paint
		{
			get {return m_pCurrentPaint;}
		}
		public KartColor ClrCurrent_Sticker
		{
			get {return m_pCurrentSticker;}
		}
		public int IndexOfColor_Paint(int nColorID)
		{
			return m_lstClrPaint.FindIndex((KartColor c)
			                               =>{
				return c.nTypeID==nColorID;
			}
			                               );
		}
		public int IndexOfColor_Sticker(int nColorID)
		{
			return m_lstClrSticker.FindIndex((KartColor c)
			                                 =>{
				return c.nTypeID==nColorID;
			}
			                                 );
		}
		public List<KartColor> GetClrLst_Paint()
		{
			// Returns the live list, so callers' changes affect this kart.
			return m_lstClrPaint;
		}
		public List<KartColor> GetClrLst_Sticker()
		{
			return m_lstClrSticker;
		}
	}
}
