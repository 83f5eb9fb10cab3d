/*
 * Adds EffectValue to the mirrored RecoverHPStage on begin and subtracts it on end. Each delta is
 * also reported through SendValidateUniquePropertyEvent, so the event stream follows the property.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_REC_HP_STAGE : XSGBuffBase
    {
        public XSGBuff_REC_HP_STAGE()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Buffs of this type stack by addition: two buffs of 500 raise RecoverHPStage by 1000,
            // and each end removes only its own 500.
            unitVirtual.mMirrorProp.RecoverHPStage += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.RecoverHPStage, mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin每场战斗后HP回复,HP回复改变 = " + mProp.EffectValue + "改变后HP回复 = " + unitVirtual.mMirrorProp.RecoverHPStage);
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Nothing clamps the value here, so RecoverHPStage returns exactly to its earlier
            // value as long as EffectValue has not changed since begin.
            unitVirtual.mMirrorProp.RecoverHPStage -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.RecoverHPStage, - mProp.EffectValue);
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend每场战斗后HP回复,HP回复改变 = " + mProp.EffectValue + "改变后HP回复 = " + unitVirtual.mMirrorProp.RecoverHPStage);
            base.OnBuffEnd(unitVirtual);
        }
    }
}
