using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Dodge buff: adds the configured value, in ten-thousandths, to the mirrored dodge rate that
    /// the hit roll compares against.
    /// </summary>
    public class XSGBuff_DODGE : XSGBuffBase
    {
        public XSGBuff_DODGE()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            unitVirtual.mMirrorProp.DodgeRate += mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.DodgeRate, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 闪避率改变 = " + mProp.EffectValue + "闪避率 = "
                    + unitVirtual.mMirrorProp.DodgeRate);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.DodgeRate -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.DodgeRate, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 闪避率改变 = " + mProp.EffectValue + "闪避率 = "
                    + unitVirtual.mMirrorProp.DodgeRate);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
