/*
 * Shifts the mirrored ReducePhysicsDefense by EffectValue while the buff is active. The begin
 * addition and the end subtraction use the same value and are each reported as a signed delta
 * event.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_RPD : XSGBuffBase
    {
        public XSGBuff_RPD()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Values add up across buffs: an existing 30 plus an EffectValue of 20 gives 50, and
            // the value is not clamped.
            unitVirtual.mMirrorProp.ReducePhysicsDefense += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.ReducePhysicsDefense, mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 护甲穿透改变 = " + mProp.EffectValue + "护甲穿透 = " + unitVirtual.mMirrorProp.ReducePhysicsDefense);
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Subtracts this buff's 20, so the 30 from other sources stays; this holds only if
            // EffectValue has not changed since begin.
            unitVirtual.mMirrorProp.ReducePhysicsDefense -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.ReducePhysicsDefense, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 护甲穿透改变 = " + mProp.EffectValue + "护甲穿透 = " + unitVirtual.mMirrorProp.ReducePhysicsDefense);
            base.OnBuffEnd(unitVirtual);
        }
    }
}
