using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Life steal buff: adds the configured value, in ten-thousandths of the damage dealt, to the
    /// mirrored life steal rate.
    /// </summary>
    public class XSGBuff_ABSORBHP : XSGBuffBase
    {
        public XSGBuff_ABSORBHP()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            unitVirtual.mMirrorProp.AbsorbHP += mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.AbsorbHP, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 吸血改变 = " + mProp.EffectValue + "吸血 = "
                    + unitVirtual.mMirrorProp.AbsorbHP);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.AbsorbHP -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.AbsorbHP, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 吸血改变 = " + mProp.EffectValue + "吸血 = "
                    + unitVirtual.mMirrorProp.AbsorbHP);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
