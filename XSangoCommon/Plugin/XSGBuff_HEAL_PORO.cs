/*
 * Adds the buff's EffectValue to the unit's mirrored healPoro when the buff begins and subtracts
 * the same value when it ends. Each change is reported as a signed delta through a property
 * validation event. The end step undoes the change by value rather than restoring a saved total,
 * so begin and end must pair up on the same unit with the same EffectValue.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_HEAL_PORO : XSGBuffBase
    {
        public XSGBuff_HEAL_PORO()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual,XSangoVirtualUnit sender)
        {
            // Example: healPoro 0 with EffectValue 500 becomes 500, and a second begin on the same
            // unit makes it 1000.
            unitVirtual.mMirrorProp.healPoro += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.HealPoro, mProp.EffectValue);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 被治疗者百分比改变 = " + mProp.EffectValue);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.healPoro -= mProp.EffectValue;
            // The event carries the negated value, so the receiver sees the begin delta reversed.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.HealPoro, -mProp.EffectValue);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 被治疗者百分比改变 = " + mProp.EffectValue);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
