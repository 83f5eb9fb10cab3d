/*
 * Shifts the mirrored MagicDefence by EffectValue for the life of the buff. Begin adds the value,
 * end subtracts the same value, and each change is reported as a signed delta event.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_RESIST : XSGBuffBase
    {
        public XSGBuff_RESIST()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // A negative EffectValue lowers magic defence, and nothing clamps it here. For
            // example, 40 with -60 gives -20.
            unitVirtual.mMirrorProp.MagicDefence += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.MagicDefence, mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 魔抗改变 = " + mProp.EffectValue + "魔抗 = " + unitVirtual.mMirrorProp.MagicDefence);
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Reverses begin with the current mProp.EffectValue; in the example magic defence goes
            // from -20 back to 40.
            unitVirtual.mMirrorProp.MagicDefence -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.MagicDefence, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 魔抗改变 = " + mProp.EffectValue + "魔抗 = " + unitVirtual.mMirrorProp.MagicDefence);
            base.OnBuffEnd(unitVirtual);
        }
    }
}
