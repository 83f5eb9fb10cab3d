/*
 * Adds the buff's EffectValue to the unit's mirrored hurtPoro when the buff begins and subtracts
 * it when it ends. Each change is announced as a signed delta through a property validation event.
 * The value is undone by subtraction rather than by restoring a saved value, so overlapping buffs
 * on one unit add up and each removes only its own share.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_HURT_PORO : XSGBuffBase
    {
        public XSGBuff_HURT_PORO()
        {
                    
        }

        
        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual,XSangoVirtualUnit sender)
        {
            
            // Example: hurtPoro 1000 with EffectValue 300 becomes 1300, and the matching end
            // returns it to 1000.
            unitVirtual.mMirrorProp.hurtPoro += mProp.EffectValue; 
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.HurtPoro, mProp.EffectValue);
                
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 攻击者伤害百分比改变 = " + mProp.EffectValue + "物理伤害百分比 = "
                    + unitVirtual.mMirrorProp.hurtPoro);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {

            unitVirtual.mMirrorProp.hurtPoro -= mProp.EffectValue;
            // The negated value lets the event receiver apply the same reversal as the mirrored
            // property.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.HurtPoro, -mProp.EffectValue);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 攻击者伤害百分比改变 = " + mProp.EffectValue + "物理伤害百分比 = "
                    + unitVirtual.mMirrorProp.hurtPoro);
            }
            base.OnBuffEnd(unitVirtual);
        }

    }
}
