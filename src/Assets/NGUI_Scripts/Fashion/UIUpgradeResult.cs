/*
 * Shows the result pop-up after a kart component is levelled up or advanced, then returns to the
 * upgrade screen. A caller must pass the component through SetComponentType before ShowWindow,
 * because the drawing code reads pComponent. ShowWindow starts a coroutine that waits to the end
 * of the frame, plays the window tween and calls ConponentUpgrade. That method picks the level
 * path (DrawStrength) or the advance path (DrawUpGrade) from GetIntFlg's result, fills the
 * current-part panel, plays an effect and schedules _ReturnUpgrade. The four-entry lists and
 * arrays are indexed 0 speed, 1 acceleration, 2 control, 3 nitro.
 */
using UnityEngine;
using System.Collections;
using APP;
using System.Collections.Generic;
using SD;

namespace TinyFrameWork
{
	public class UIUpgradeResult : UIBaseWindow {

		#region --UI控件--
		UISprite spCurConIcon;  //当前零部件图标
		UILabel lbCurConItro;   //当前零部件文本
		UILabel lbCurConLevel;  //当前零部件等级
	    Transform  btnNextIcon; //下一阶段零部件按钮显示
		UISprite spNextIcon;    //下一阶段零部件图标
		UILabel lbNextIntro;    //下一阶段零部件簡介
		/// <summary>
		/// Fill bars for the values before the upgrade, one per row upitem/item0 to item3.
		/// </summary>
		List<UISlider> slGreen=new List<UISlider>();//现在
		/// <summary>
		/// Fill bars for the values after the upgrade, in the same row order as slGreen.
		/// </summary>
		List<UISlider> slBlue=new List<UISlider>(); //提升后
		List<UILabel> lbSpeedBefore=new List<UILabel>();
		List<UILabel> lbSpeedAfter=new List<UILabel>();
	    List<UIMatItem> matList=new List<UIMatItem>();

        UITexture spCurConColor;
        UITexture spNextConColor;
        /// <summary>
        /// Maps an attribute value onto a bar fill, so 600 fills half a bar and a value above 1200
        /// gives a fill above 1.
        /// </summary>
        const float MaxNumBer = 1200.0f;
        /// <summary>
        /// Scratch colour shared by every hex parse below, which each overwrite it just before it
        /// is assigned to a widget.
        /// </summary>
        Color backColor;

        UILabel lbCurConFramereWork;
        UILabel lbNextConFramereWork;

        /// <summary>
        /// T特效部分
        /// </summary>
        public UITexture[] attributeEffect = new UITexture[4];
        public ParticleSystem[] attributeParticle = new ParticleSystem[4];
		#endregion

        #region ---临时变量---
        ComponentType componentType;
        Transform upItem;
        /// <summary>
        /// The component whose upgrade is shown, stored by SetComponentType and read by
        /// ConponentUpgrade and DrawStrength.
        /// </summary>
        KartComponent pComponent;
        UILabel lbTip;
        UILabel lbTitle;
        #endregion

		#region --继承父类--

		public override void ShowWindow()
        {
            this.gameObject.SetActive(true);
            StartCoroutine(_ConponentUpgrade());
        }

		/// <summary>
		/// windowID is set before the base call, and InitWindowData runs before any lookup. Each
		/// loop walks rows 0 to 3 in order, so a list index always matches the attribute index used
		/// by the draw methods.
		/// </summary>
		public override void InitWindowOnAwake()
		{
			this.windowID=WindowID.WindowID_UIUpgradeResult;
			base.InitWindowOnAwake();
            InitWindowData();
            btnNextIcon=GameUtility.FindDeepChild(gameObject,"btnIconAfter");
			spCurConIcon=GameUtility.FindDeepChild <UISprite>(gameObject,"btnIcon/icon");
			lbCurConItro=GameUtility.FindDeepChild<UILabel>(gameObject,"btnIcon/intro-Label");
			lbCurConLevel=GameUtility.FindDeepChild<UILabel>(gameObject,"btnIcon/lv");
            lbCurConFramereWork = GameUtility.FindDeepChild<UILabel>(gameObject, "btnIcon/fraemwork");

			for(int i=0;i<=3;i++)
			{
				UISlider slider=GameUtility.FindDeepChild<UISlider>(this.gameObject,"upitem/item"+i+"/bargreen");
				slGreen.Add(slider);
			 
			}
			for(int i=0;i<=3;i++)
			{
				UISlider slider=GameUtility.FindDeepChild<UISlider>(this.gameObject,"upitem/item"+i+"/barblue");
				slBlue.Add(slider);
			}
			for(int i=0;i<=3;i++)
			{
				UILabel lb=GameUtility.FindDeepChild<UILabel>(this.gameObject,"upitem/item"+i+"/speedbefore");
				lbSpeedBefore.Add(lb);
			}
			for(int i=0;i<=3;i++)
			{
				UILabel lb=GameUtility.FindDeepChild<UILabel>(this.gameObject,"upitem/item"+i+"/speedafter");
				lbSpeedAfter.Add(lb);
			}


			attributeEffect[0]=GameUtility.FindDeepChild<UITexture>(gameObject,"Speed/Light");
			attributeEffect[1]=GameUtility.FindDeepChild<UITexture>(gameObject,"Acc/Light");
			attributeEffect[2]=GameUtility.FindDeepChild<UITexture>(gameObject,"Control/Light");
			attributeEffect[3]=GameUtility.FindDeepChild<UITexture>(gameObject,"Nitro/Light");

			attributeParticle[0]=GameUtility.FindDeepChild<ParticleSystem>(gameObject,"Speed/Particle System");
			attributeParticle[1]=GameUtility.FindDeepChild<ParticleSystem>(gameObject,"Acc/Particle System");
			attributeParticle[2]=GameUtility.FindDeepChild<ParticleSystem>(gameObject,"Control/Particle System");
			attributeParticle[3]=GameUtility.FindDeepChild<ParticleSystem>(gameObject,"Nitro/Particle System");


            spNextIcon=GameUtility.FindDeepChild<UISprite>(gameObject,"btnIconAfter/icon");
            lbNextIntro=GameUtility.FindDeepChild<UILabel>(gameObject,"btnIconAfter/intro-Label");
            lbNextConFramereWork = GameUtility.FindDeepChild<UILabel>(gameObject, "btnIconAfter/fraemwork");
			spCurConColor=GameUtility.FindDeepChild<UITexture>(gameObject,"btnIcon/color");
			spNextConColor=GameUtility.FindDeepChild<UITexture>(gameObject,"btnIconAfter/color");

            lbTip=GameUtility.FindDeepChild<UILabel>(gameObject,"coniniu-Label");
            upItem=GameUtility.FindDeepChild(gameObject,"upitem");
            lbTitle=GameUtility.FindDeepChild<UILabel>(gameObject,"bg/tisheng-Label");
		}

        /// <summary>
        /// Defers the tween and the drawing to the end of the frame in which ShowWindow activated
        /// the object.
        /// </summary>
        IEnumerator _ConponentUpgrade()
        {
            yield return new WaitForEndOfFrame();
            gameObject.GetComponent<UIPlayTween>().Play(true);
            ConponentUpgrade();
        }

        void ConponentUpgrade()
        {
            int level,rank,framework,framework_max_lv,color;
            // GetIntFlg fills all five values in both branches. True takes the level path with the
            // live level number, and false takes the advance path with LV.MAX. Either way
            // framework and color are read after the branch.
            if (pComponent.GetIntFlg(out level, out rank, out framework, out framework_max_lv, out color))
            {
                upItem.gameObject.SetActive(true);
                btnNextIcon.gameObject.SetActive(true);
                DrawStrength(pComponent);
                lbCurConLevel.text = "LV" + level;
                lbTitle.text = "等级提升";
                lbTip.text = "强化成功！";
            }
            else
            {
                DrawUpGrade(framework, pComponent);
                lbCurConLevel.text="LV.MAX";
                lbTitle.text="装备升阶";
                lbTip.text="进阶成功！";
            }
            ResInfo info=pComponent.GetResInfo();
            lbCurConItro.text=info.strName;       
            // color indexes the background palette here, and below it picks the text colour for
            // the framework label.
            Color.TryParseHexString(GlobalManager.Instance.backColorCol[color], out backColor);
            spCurConColor.color=backColor;
            spCurConIcon.spriteName=info.strResID;
            // A framework of 0 blanks the bonus label, and framework 3 shows "+3" in the palette
            // text colour.
            if (framework != 0)
            {
                Color.TryParseHexString(GlobalManager.Instance.backColorColTxt[color], out backColor);
                lbCurConFramereWork.text = "+"+framework;
                lbCurConFramereWork.color = backColor;
            }
            else
            {
                lbCurConFramereWork.text = string.Empty;
            }
            EffectManager.instance.PlayEquipSuccess(UIManager.GetInstance().UIEffect, 242, 76, 2.0f);
            StartCoroutine(_ReturnUpgrade());
        }

        /// <summary>
        /// After two seconds, hides this window, then shows the top bar and the upgrade window in
        /// that order.
        /// </summary>
        IEnumerator _ReturnUpgrade()
        {
            yield return new WaitForSeconds(2.0f);
            UIManager.GetInstance().HideWindow(windowID);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_TopBar, null);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIUpgrade, null);
        }
        /// <summary>
        /// Attribute set 0 is drawn as the before values and set 1 as the after values. The before
        /// labels show a bare one-decimal number, and the after labels add units. The next-part
        /// panel shows the same component's icon, name and colours.
        /// </summary>
        void DrawStrength(KartComponent pComponent)
        {
            KartAttribute attr_old = pComponent.GetAttribute(0);
            lbSpeedBefore[0].text = string.Format("{0:N1}", attr_old.MaxSpeed_Dsp);
            lbSpeedBefore[1].text = string.Format("{0:N1}", attr_old.AcclSpeed_Dsp);
            lbSpeedBefore[2].text = string.Format("{0:N1}", attr_old.TurnSpeed_Dsp);
            lbSpeedBefore[3].text = string.Format("{0:N1}", attr_old.RushSpeed_Dsp);

            KartAttribute attr_new = pComponent.GetAttribute(1);
            lbSpeedAfter[0].text = string.Format("{0:N1}km/h", attr_new.MaxSpeed_Dsp);
            lbSpeedAfter[1].text = string.Format("{0:N1}M/s²", attr_new.AcclSpeed_Dsp);
            lbSpeedAfter[2].text = string.Format("{0:N1}Nm", attr_new.TurnSpeed_Dsp);
            lbSpeedAfter[3].text = string.Format("{0:N1}Nos", attr_new.RushSpeed_Dsp);

            // The cast truncates before the division, so a MaxSpeed_Dsp of 345.7 becomes 345, and
            // 345 / 1200 gives 0.2875.
            slGreen[0].value = (int)attr_old.MaxSpeed_Dsp / MaxNumBer;
            slGreen[1].value = (int)attr_old.AcclSpeed_Dsp / MaxNumBer;
            slGreen[2].value = (int)attr_old.TurnSpeed_Dsp / MaxNumBer;
            slGreen[3].value = (int)attr_old.RushSpeed_Dsp / MaxNumBer;

            slBlue[0].value = (int)attr_new.MaxSpeed_Dsp / MaxNumBer;
            slBlue[1].value = (int)attr_new.AcclSpeed_Dsp / MaxNumBer;
            slBlue[2].value = (int)attr_new.TurnSpeed_Dsp / MaxNumBer;
            slBlue[3].value = (int)attr_new.RushSpeed_Dsp / MaxNumBer;
            ResInfo info = pComponent.GetResInfo();
            int level, rank, framework, framework_max_lv, color;
            // The flags are read again here so that the next-part colour and framework label match
            // the current part.
            pComponent.GetIntFlg(out level, out rank, out framework, out framework_max_lv, out color);

            spNextIcon.spriteName = info.strResID;
            lbNextIntro.text = info.strName;
            Color.TryParseHexString(GlobalManager.Instance.backColorCol[color], out backColor);
            spNextConColor.color = backColor;
            if (framework != 0)
            {
                Color.TryParseHexString(GlobalManager.Instance.backColorColTxt[color], out backColor);
                lbNextConFramereWork.text = "+"+framework;
                lbNextConFramereWork.color = backColor;
            }
            else
            {
                lbNextConFramereWork.text = string.Empty;
            }
        }

        /// <summary>
        /// Draws the advance path from the material that GetUpgradeToMaterial returns, not from the
        /// component. A framework below 15 shows the next stage. At 15 or more, both the attribute
        /// rows and the next-part button are hidden, so only the current part is shown.
        /// </summary>
        void DrawUpGrade(int framework, KartComponent pComponent)
        {
            if (framework < 15)
            {
                ResInfo info=pComponent.GetResInfo();
                IKartMaterial ikm=pComponent.GetUpgradeToMaterial();
                int level,rank,framework_new,framework_max_lv,color;
                // framework_new and color come from the target material, so the next-part frame
                // and background can differ from the current part's.
                ikm.GetIntFlg(out level,out rank,out framework_new,out framework_max_lv,out color);

                btnNextIcon.gameObject.SetActive(true);
                spNextIcon.spriteName=info.strResID;
                lbNextIntro.text=info.strName;
                Color.TryParseHexString(GlobalManager.Instance.backColorCol[color],out backColor);
                spNextConColor.color=backColor;
                if (framework_new != 0)
                {
                    Color.TryParseHexString(GlobalManager.Instance.backColorColTxt[color], out backColor);
                    lbNextConFramereWork.text = "+" + framework_new;
                    lbNextConFramereWork.color = backColor;
                }
                else
                {
                    lbNextConFramereWork.text = string.Empty;
                }

                KartAttribute attr_old=ikm.GetAttribute(0);
                // These labels are truncated whole numbers without units, unlike the one-decimal
                // text in DrawStrength, so 345.7 shows as 345.
                lbSpeedBefore[0].text=(int)(attr_old.MaxSpeed_Dsp)+"";
                lbSpeedBefore[1].text=(int)(attr_old.AcclSpeed_Dsp)+"";
                lbSpeedBefore[2].text=(int)(attr_old.TurnSpeed_Dsp)+"";
                lbSpeedBefore[3].text=(int)(attr_old.RushSpeed_Dsp)+"";

                KartAttribute attr_new=ikm.GetAttribute(1);
                lbSpeedAfter[0].text=(int)(attr_new.MaxSpeed_Dsp)+"";
                lbSpeedAfter[1].text=(int)(attr_new.AcclSpeed_Dsp)+"";
                lbSpeedAfter[2].text=(int)(attr_new.TurnSpeed_Dsp)+"";
                lbSpeedAfter[3].text=(int)(attr_new.RushSpeed_Dsp)+"";

                // The bars use the fAttr_ values, not the _Dsp values in the labels, so bar length
                // and label text come from separate fields.
                slGreen[0].value=(attr_old.fAttr_mxspeed)/MaxNumBer;
                slGreen[1].value=(attr_old.fAttr_accspeed)/MaxNumBer;
                slGreen[2].value=(attr_old.fAttr_control)/MaxNumBer;
                slGreen[3].value=(attr_old.fAttr_nitro)/MaxNumBer;
                slBlue[0].value=(attr_new.fAttr_mxspeed)/MaxNumBer;
                slBlue[1].value=(attr_new.fAttr_accspeed)/MaxNumBer;
                slBlue[2].value=(attr_new.fAttr_control)/MaxNumBer;
                slBlue[3].value=(attr_new.fAttr_nitro)/MaxNumBer;
                upItem.gameObject.SetActive(true);
            }
            else
            {
                upItem.gameObject.SetActive(false);
                btnNextIcon.gameObject.SetActive(false);
            }

        }
		public override void InitWindowData()
		{
			base.InitWindowData();

			windowData.showMode = UIWindowShowMode.NoNeedBack;
			windowData.windowType = UIWindowType.PopUp;
			windowData.colliderMode = UIWindowColliderMode.WithBg;
		}

        /// <summary>
        /// Must be called before ShowWindow, since ConponentUpgrade and both draw methods work from
        /// pComponent.
        /// </summary>
        public void SetComponentType(ComponentType type, KartComponent component)
        {
            componentType = type;
            pComponent = component;
        }
        #endregion

	}
}
