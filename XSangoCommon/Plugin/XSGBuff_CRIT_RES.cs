/*
 * Adds the configured value to the unit's live critical resistance rate when the buff begins and
 * takes the same amount back when it ends, sending each change to clients and logging it when
 * logging is enabled.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Shifts the mirrored critical resistance rate by the configured value, so a negative value is
    /// what lowers resistance.
    /// </summary>
    public class XSGBuff_CRIT_RES : XSGBuffBase
    {
        public XSGBuff_CRIT_RES()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            unitVirtual.mMirrorProp.CriticalStrikeDefenseRate += mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.CriticalStrikeDefenseRate, mProp.EffectValue);
            // The check skips building the log string when logging is off.
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 抗暴击率改变 = " + mProp.EffectValue + "抗暴击率 = "
                    + unitVirtual.mMirrorProp.CriticalStrikeDefenseRate);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Subtracting the same EffectValue undoes the begin step, for example 1000 raised by
            // 500 to 1500 and then back to 1000; other buffs' changes in between stay in place.
            unitVirtual.mMirrorProp.CriticalStrikeDefenseRate -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.CriticalStrikeDefenseRate, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 抗暴击率改变 = " + mProp.EffectValue + "抗暴击率 = "
                    + unitVirtual.mMirrorProp.CriticalStrikeDefenseRate);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
