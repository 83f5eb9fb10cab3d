/*
 * Adds the buff's EffectValue to the unit's mirrored magicHurtPoro when the buff begins and
 * subtracts it when it ends. Each change is reported as a signed delta through a property
 * validation event. The pairing relies on EffectValue being the same at begin and end, since
 * nothing is cached between the two calls.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_MAGIC_HURT_PORO : XSGBuffBase
    {
        public XSGBuff_MAGIC_HURT_PORO()
        {

        }

        
        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            
            // Example: magicHurtPoro 500 with EffectValue 1000 becomes 1500, and the matching end
            // returns it to 500.
            unitVirtual.mMirrorProp.magicHurtPoro += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.MagicHurtPoro, mProp.EffectValue);
                
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 攻击者魔法伤害百分比改变 = " + mProp.EffectValue + "魔法伤害百分比 = "
                    + unitVirtual.mMirrorProp.magicHurtPoro);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            
            unitVirtual.mMirrorProp.magicHurtPoro -= mProp.EffectValue;
            // Sending -EffectValue lets the receiver reverse exactly the delta sent in
            // OnBuffBegin.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.MagicHurtPoro, -mProp.EffectValue);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 攻击者魔法伤害百分比改变 = " + mProp.EffectValue + "魔法伤害百分比 = "
                    + unitVirtual.mMirrorProp.magicHurtPoro);
            }
            base.OnBuffEnd(unitVirtual);
        }

    }
}
