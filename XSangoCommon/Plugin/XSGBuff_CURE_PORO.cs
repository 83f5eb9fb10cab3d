using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Adds the configured value to the healing percentage of the unit's own heals while active and
    /// removes it on end.
    /// </summary>
    public class XSGBuff_CURE_PORO : XSGBuffBase
    {
        public XSGBuff_CURE_PORO()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            unitVirtual.mMirrorProp.curePoro += mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.CurePoro, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 施法者治疗效果百分比改变 = " + mProp.EffectValue + "施法者治疗效果百分比 = "
                    + unitVirtual.mMirrorProp.curePoro);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.curePoro -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.CurePoro, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 施法者治疗效果百分比改变 = " + mProp.EffectValue + "施法者治疗效果百分比 = "
                    + unitVirtual.mMirrorProp.curePoro);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
