/*
 * Shifts the mirrored StealMP by EffectValue while the buff lasts. Begin adds the value, end
 * subtracts the same value, and each step sends the signed delta as a property event.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_STEALMP : XSGBuffBase
    {
        public XSGBuff_STEALMP()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Values add up across buffs: 0 with an EffectValue of 15 becomes 15, and the value is
            // not clamped.
            unitVirtual.mMirrorProp.StealMP += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.StealMP, mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 偷怒气改变 = " + mProp.EffectValue + "改变后偷怒气 = " + unitVirtual.mMirrorProp.StealMP);
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Removes the current mProp.EffectValue; StealMP returns to 0 only if the value is
            // still 15.
            unitVirtual.mMirrorProp.StealMP -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.StealMP, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 偷怒气改变 = " + mProp.EffectValue + "改变后偷怒气 = " + unitVirtual.mMirrorProp.StealMP);
            base.OnBuffEnd(unitVirtual);
        }
    }
}
