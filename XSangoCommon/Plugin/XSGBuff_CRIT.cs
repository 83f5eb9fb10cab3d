/*
 * Critical strike hooks for the formula plug-in. On begin, the effect value is added to the unit's
 * mirrored critical strike rate and the change is sent as a validate property event. On end, the
 * same value is taken off and the negated change is sent. A full begin and end pair restores the
 * rate it found.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Critical buff: adds the configured value, in ten-thousandths, to the mirrored critical
    /// strike rate.
    /// </summary>
    public class XSGBuff_CRIT : XSGBuffBase
    {
        public XSGBuff_CRIT()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // A rate of 1000 with an effect of 500 reads 1500 during the buff and 1000 after.
            // Since only additions are made, overlapping copies stack and unwind in any order.
            unitVirtual.mMirrorProp.CriticalStrikeRate += mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.CriticalStrikeRate, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 暴击率改变 = " + mProp.EffectValue + "暴击率 = "
                    + unitVirtual.mMirrorProp.CriticalStrikeRate);
            }
            // The base hook runs after the rate has already changed.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // This relies on mProp.EffectValue being the same value that begin added.
            unitVirtual.mMirrorProp.CriticalStrikeRate -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.CriticalStrikeRate, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 暴击率改变 = " + mProp.EffectValue + "暴击率 = "
                    + unitVirtual.mMirrorProp.CriticalStrikeRate);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
