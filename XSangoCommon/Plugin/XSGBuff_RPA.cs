/*
 * Shifts the mirrored ReboundPhyAtt by EffectValue for the buff's lifetime. Begin adds the value
 * and end takes it away, and each step sends the same signed amount as a property event.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_RPA : XSGBuffBase
    {
        public XSGBuff_RPA()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // EffectValue is applied as stored; for example, ReboundPhyAtt 0 with 800 becomes 800.
            unitVirtual.mMirrorProp.ReboundPhyAtt += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.ReboundPhyAtt, mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 反弹伤害改变 = " + mProp.EffectValue + "改变后反弹伤害 = " + unitVirtual.mMirrorProp.ReboundPhyAtt);
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Uses the current mProp.EffectValue, so with an unchanged 800 the value goes back to
            // 0.
            unitVirtual.mMirrorProp.ReboundPhyAtt -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.ReboundPhyAtt, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 反弹伤害改变 = " + mProp.EffectValue + "改变后反弹伤害 = " + unitVirtual.mMirrorProp.ReboundPhyAtt);
            base.OnBuffEnd(unitVirtual);
        }
    }
}
