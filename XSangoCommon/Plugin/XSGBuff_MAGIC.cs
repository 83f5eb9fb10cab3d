/*
 * Raises a unit's mirrored MagicAttack when the buff begins, by a flat amount or by a
 * ten-thousandths share of mProp.MagicAttack. It lowers MagicAttack by the same cached amount when
 * the buff ends, never letting it fall below 1. finalEffect is set in OnBuffBegin and read in
 * OnBuffEnd, so both must run on the same instance in that order.
 */
using System;
using CommonAI.Zone.Instance.Formula;


namespace XSangoCommon.Plugin
{
	public class XSGBuff_MAGIC : XSGBuffBase
	{
        /// <summary>
        /// 缓存魔攻属性
        /// </summary>
        private int finalEffect = 0;

		public XSGBuff_MAGIC()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (mProp.IsPercent)
            {
                float rate = mProp.EffectValue / 10000.0F;
                // The percentage uses mProp.MagicAttack rather than the mirrored value. For
                // example, 400 at EffectValue 2500 (rate 0.25) floors to 100.
                finalEffect = (int)Math.Floor(unitVirtual.mProp.MagicAttack * rate);
            }
            else
            {
                finalEffect = mProp.EffectValue;
            }

            unitVirtual.mMirrorProp.MagicAttack += finalEffect;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.MagicAttack, finalEffect);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log("buff begin : " + unitVirtual.mInfo.Name + " 智力改变" + finalEffect + "现有智力 = " + unitVirtual.mMirrorProp.MagicAttack);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
                        
            unitVirtual.mMirrorProp.MagicAttack -= finalEffect; 
            // The result is floored at 1: MagicAttack 150 minus a cached 200 gives 1, not -50. The
            // event still reports the full -finalEffect, not the amount actually removed.
            unitVirtual.mMirrorProp.MagicAttack = Math.Max(unitVirtual.mMirrorProp.MagicAttack, 1);
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.MagicAttack, -finalEffect);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log("buff end : " + unitVirtual.mInfo.Name + " 智力改变" + finalEffect + "现有智力 = " + unitVirtual.mMirrorProp.MagicAttack);
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
}
