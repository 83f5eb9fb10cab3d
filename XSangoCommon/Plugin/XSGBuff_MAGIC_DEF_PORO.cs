/*
 * Adds the buff's EffectValue to the unit's mirrored magicDefPoro when the buff begins and
 * subtracts it when it ends. Each change is announced as a signed delta through a property
 * validation event. Because the change is undone by subtraction rather than by restoring a saved
 * value, overlapping buffs on one unit stack and each removes only its own contribution.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_MAGIC_DEF_PORO : XSGBuffBase
    {

        public XSGBuff_MAGIC_DEF_PORO()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            
            // Example: magicDefPoro 0 with EffectValue -1500 becomes -1500, and the matching end
            // returns it to 0.
            unitVirtual.mMirrorProp.magicDefPoro += mProp.EffectValue; 
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.MagicDefPoro, mProp.EffectValue);       
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 被攻击者承受魔法伤害百分比改变 = " + mProp.EffectValue + "承受魔法伤害百分比 = "
                    + unitVirtual.mMirrorProp.magicDefPoro);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            
            unitVirtual.mMirrorProp.magicDefPoro -= mProp.EffectValue; 
            // The negated value keeps the event receiver's total in step with the subtraction
            // above.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.MagicDefPoro, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 被攻击者承受魔法伤害百分比改变 = " + mProp.EffectValue + "承受魔法伤害百分比 = "
                    + unitVirtual.mMirrorProp.magicDefPoro);
            }
            base.OnBuffEnd(unitVirtual);
        }

    }
}
