using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Adds the configured value, in ten-thousandths, to the chance that the unit's killer gains
    /// rage when it dies, and removes it on end.
    /// </summary>
    public class XSGBuff_DeadAwardMP : XSGBuffBase
    {
        public XSGBuff_DeadAwardMP()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // The property is a short, so the value is narrowed to 16 bits as it is added.
            unitVirtual.mMirrorProp.DeadAwardMP += (short)mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.DeadAwardMP, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 死亡时击杀者获得怒气几率改变 = " + mProp.EffectValue + "死亡时击杀者获得怒气几率 = "
                    + unitVirtual.mMirrorProp.DeadAwardMP);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.DeadAwardMP -= (short)mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.DeadAwardMP, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 死亡时击杀者获得怒气几率改变 = " + mProp.EffectValue + "死亡时击杀者获得怒气几率 = "
                    + unitVirtual.mMirrorProp.DeadAwardMP);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
