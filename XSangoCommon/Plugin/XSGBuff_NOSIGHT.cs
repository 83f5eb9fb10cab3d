/*
 * Blind effect. It adds EffectValue to the unit's mirrored HitRate on begin and subtracts it on
 * end, and each time it sends a property event with the same signed delta so the event matches the
 * change.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_NOSIGHT : XSGBuffBase
    {
        public XSGBuff_NOSIGHT()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // EffectValue is added as given, so a negative value lowers hit rate. For example,
            // HitRate 9000 with EffectValue -3000 becomes 6000.
            unitVirtual.mMirrorProp.HitRate += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.HitRate, mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin致盲效果,命中率改变 = " + mProp.EffectValue+"改变后命中率 = "+unitVirtual.mMirrorProp.HitRate);
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Subtracts the same mProp.EffectValue, so the value must be unchanged since begin for
            // the net change to be zero; in the example HitRate returns to 9000.
            unitVirtual.mMirrorProp.HitRate -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.HitRate, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend致盲效果,命中率改变 = " + mProp.EffectValue + "改变后命中率 = " + unitVirtual.mMirrorProp.HitRate);
        }
    }
}
