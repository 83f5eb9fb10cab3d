/*
 * Shifts the mirrored ReduceMagicDefense by EffectValue while the buff lasts. Begin adds the
 * value, end subtracts it, and both send the matching signed delta so the event side stays in
 * step.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_RMD : XSGBuffBase
    {
        public XSGBuff_RMD()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Values add up across buffs of this type: an existing 100 plus an EffectValue of 50
            // gives 150.
            unitVirtual.mMirrorProp.ReduceMagicDefense += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.ReduceMagicDefense, mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 魔抗穿透改变 = " + mProp.EffectValue + "魔抗穿透 = " + unitVirtual.mMirrorProp.ReduceMagicDefense);
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Removes only this buff's 50, leaving 100 from the others; the value is not clamped.
            unitVirtual.mMirrorProp.ReduceMagicDefense -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.ReduceMagicDefense, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 魔抗穿透改变 = " + mProp.EffectValue + "魔抗穿透 = " + unitVirtual.mMirrorProp.ReduceMagicDefense);
            base.OnBuffEnd(unitVirtual);
        }
    }
}
