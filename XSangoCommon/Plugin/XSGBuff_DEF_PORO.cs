using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Adds the configured value to the physical damage percentage the unit takes while active and
    /// removes it on end.
    /// </summary>
    public class XSGBuff_DEF_PORO : XSGBuffBase
    {
        public XSGBuff_DEF_PORO()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            unitVirtual.mMirrorProp.defPoro += mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.DefPoro, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 被攻击者承受物理伤害百分比改变 = " + mProp.EffectValue + "被攻击者承受物理伤害百分比 = "
                    + unitVirtual.mMirrorProp.defPoro);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.defPoro -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.DefPoro, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 被攻击者承受物理伤害百分比改变 = " + mProp.EffectValue + "被攻击者承受物理伤害百分比 = "
                    + unitVirtual.mMirrorProp.defPoro);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
