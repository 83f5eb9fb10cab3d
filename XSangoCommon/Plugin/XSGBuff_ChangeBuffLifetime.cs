using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Adds the configured value, in ten-thousandths, to the scale applied to the lifetime of buffs
    /// that land on the unit later and allow it; 10000 leaves lifetimes as they are.
    /// </summary>
    public class XSGBuff_ChangeBuffLifetime : XSGBuffBase
    {
        public XSGBuff_ChangeBuffLifetime()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // The property is a short, so the value is narrowed to 16 bits as it is added.
            unitVirtual.mMirrorProp.ChangeBuffLifetime += (short)mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.ChangeBuffLifetime, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin buff生命周期改变 = " + mProp.EffectValue + "buff生命周期 = "
                    + unitVirtual.mMirrorProp.ChangeBuffLifetime);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.ChangeBuffLifetime -= (short)mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.ChangeBuffLifetime, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend buff生命周期改变 = " + mProp.EffectValue + "buff生命周期 = "
                    + unitVirtual.mMirrorProp.ChangeBuffLifetime);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
