/*
 * Changes physical attack. On begin it works out a flat delta, adds it to the mirrored
 * PhysicsAttack, reports it and stores it in finalEffect. OnBuffEnd then removes exactly that
 * amount, even if base attack changed in the meantime.
 */
using System;
using System.Linq;

using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_POWER : XSGBuffBase
    {
         // 根据buff中的设置的对属性的直接改变来计算出最终的改变
        int finalEffect = 0;

        public XSGBuff_POWER()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual,XSangoVirtualUnit sender)
        {
            // A percentage EffectValue is in units of 1/10000 of the unit's base PhysicsAttack.
            // For example, 1500 on an attack of 233 gives floor(34.95) = 34.
            if (mProp.IsPercent)
            {
                float value = mProp.EffectValue / 10000.0f;

                // Math.Floor rounds toward negative infinity, so -1500 on 233 gives floor(-34.95)
                // = -35 rather than -34.
                finalEffect = (int)Math.Floor(unitVirtual.mProp.PhysicsAttack * value);
            }
            else
            {
                finalEffect = mProp.EffectValue;
            }

            unitVirtual.mMirrorProp.PhysicsAttack += finalEffect;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.PhysicsAttack, finalEffect);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 武力改变 = " + finalEffect +"武力 = "+unitVirtual.mMirrorProp.PhysicsAttack);
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.PhysicsAttack -= finalEffect;
            // Clamps the result to at least 1 after removal. The event still sends -finalEffect
            // even when the clamp changed the final value.
            unitVirtual.mMirrorProp.PhysicsAttack = Math.Max(unitVirtual.mMirrorProp.PhysicsAttack, 1);
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.PhysicsAttack, -finalEffect);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 武力改变 = " + finalEffect + "武力 = " + unitVirtual.mMirrorProp.PhysicsAttack);
            base.OnBuffEnd(unitVirtual);
        }
    }
}
