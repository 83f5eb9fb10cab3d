/*
 * Adds the buff's EffectValue to the unit's mirrored KillRewardMP when the buff begins and
 * subtracts it when it ends. Each change is reported as a signed delta through a property
 * validation event. The change is undone by subtraction, not by restoring a saved value, so
 * several such buffs on one unit stack and each removes only its own share.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_KRMP : XSGBuffBase
    {
        public XSGBuff_KRMP()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            
            // Example: KillRewardMP 20 with EffectValue 10 becomes 30, and the matching end brings
            // it back to 20.
            unitVirtual.mMirrorProp.KillRewardMP += mProp.EffectValue; 
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.KillRewardMP, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 击杀怒气奖励改变 = " + mProp.EffectValue + "击杀怒气奖励 = "
                    + unitVirtual.mMirrorProp.KillRewardMP);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            
            unitVirtual.mMirrorProp.KillRewardMP -= mProp.EffectValue;
            // The negated delta mirrors the subtraction above so the receiver stays in step.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.KillRewardMP, -mProp.EffectValue);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 击杀怒气奖励改变 = " + mProp.EffectValue + "击杀怒气奖励 = "
                    + unitVirtual.mMirrorProp.KillRewardMP);
            }
            base.OnBuffEnd(unitVirtual);
        }

    }
}
