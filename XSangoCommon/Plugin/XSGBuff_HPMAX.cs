/*
 * Raises a unit's maximum HP when the buff begins, either by a flat amount or by a share of its
 * HPMax given in ten-thousandths. The same amount is added to current HP. When the buff ends, the
 * cap is lowered again and current HP is clamped to the new cap. The amount is computed once in
 * OnBuffBegin and cached in finalEffect, so OnBuffEnd must run on the same instance after
 * OnBuffBegin to remove exactly what was added.
 */
using System;
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
	public class XSGBuff_HPMAX : XSGBuffBase
	{
        /// <summary>
        /// 缓存生命属性
        /// </summary>
        private int finalEffect = 0;

		public XSGBuff_HPMAX()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            
            if (mProp.IsPercent)
            {
                // EffectValue is read as ten-thousandths: 2500 gives a rate of 0.25.
                float rate = mProp.EffectValue / 10000.0F;
                // The percentage is taken from mProp.HPMax, not from the mirrored cap that the
                // buff changes. For example, HPMax 8000 at rate 0.25 floors to 2000.
                finalEffect = (int)Math.Floor(unitVirtual.mProp.HPMax * rate);
            }
            else
            {
                finalEffect = mProp.EffectValue;
            }

            unitVirtual.mMirrorProp.HPMax = unitVirtual.mMirrorProp.HPMax + finalEffect;
            unitVirtual.mUnit.SetMaxHP(unitVirtual.mMirrorProp.HPMax, false);
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.HPMax, finalEffect);
            
            int hp = unitVirtual.mUnit.current_hp;
            // Current HP rises by the same amount, so a unit at 5000/8000 with a 2000 buff ends at
            // 7000/10000.
            hp += finalEffect;

            unitVirtual.mUnit.set_current_hp(hp);
            // The Modify event carries the delta (finalEffect), not the resulting HP.
            unitVirtual.mUnit.SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Modify, finalEffect);
            
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin生命上限改变，生命上限 = " + unitVirtual.mUnit.max_hp + "当前生命 = " + unitVirtual.mUnit.current_hp);
            }
            
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.HPMax = unitVirtual.mMirrorProp.HPMax - finalEffect;
            unitVirtual.mUnit.SetMaxHP(unitVirtual.mMirrorProp.HPMax, false);
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.HPMax, -finalEffect);

            int hp = unitVirtual.mUnit.current_hp;
            // On end, HP is only capped, not reduced by finalEffect. With the cap back at 8000,
            // 7000 HP stays 7000, while 9500 drops to 8000.
            hp = Math.Min(hp, unitVirtual.mMirrorProp.HPMax);
            // The Set event carries the resulting absolute HP and is sent before the HP is
            // written.
            unitVirtual.mUnit.SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Set, hp);
            unitVirtual.mUnit.set_current_hp(hp);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend生命上限改变，生命上限 = " + unitVirtual.mUnit.max_hp + "当前生命 = " + unitVirtual.mUnit.current_hp);
            }
            
            base.OnBuffEnd(unitVirtual);
        }
	}
}
