/*
 * Taunt effect. On begin it cuts both mirrored attacks by a share of the unit's base attacks and
 * stores the cuts. On end it adds them back. Each update spends one use from EffectTimes and
 * clears mSender once no uses are left.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_SCOFF : XSGBuffBase
    {

        /// <summary>
        /// The amount removed at begin. It is kept so that end restores exactly this amount, even
        /// if base attack has changed since.
        /// </summary>
        private int physicsAttackCut = 0;

        private int magicAttackCut = 0;

        public XSGBuff_SCOFF()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            //计算buff作用时减去的属性
            physicsAttackCut = (int)(unitVirtual.mProp.PhysicsAttack * (mProp.EffectValue / 10000.0f));
            // EffectValue is in units of 1/10000, and the int cast truncates toward zero. For
            // example, MagicAttack 321 with 2500 gives (int)80.25 = 80.
            magicAttackCut = (int)(unitVirtual.mProp.MagicAttack * (mProp.EffectValue / 10000.0f));

            unitVirtual.mMirrorProp.PhysicsAttack -= physicsAttackCut;
            unitVirtual.mMirrorProp.MagicAttack -= magicAttackCut;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.PhysicsAttack, -(physicsAttackCut));
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.MagicAttack, -(magicAttackCut));
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log("嘲讽buff开始： " + unitVirtual.mInfo.Name + " 单位武力下降= " + physicsAttackCut + " 智力下降 = " + magicAttackCut);

            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // Adds back the stored cuts, not a fresh calculation, so the net change over the
            // buff's life is zero.
            unitVirtual.mMirrorProp.PhysicsAttack += physicsAttackCut;
            unitVirtual.mMirrorProp.MagicAttack += magicAttackCut;

            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.PhysicsAttack, physicsAttackCut);
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.MagicAttack, magicAttackCut);

            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log("嘲讽buff结束： " + unitVirtual.mInfo.Name + " 单位武力下降= " + physicsAttackCut + " 智力下降 = " + magicAttackCut);

        }

        public override void OnBuffUpdate(XSangoVirtualUnit unitVirtual)
        {
            // EffectTimes is stored on mProp, so the count is decremented on the properties object
            // this buff holds.
            mProp.EffectTimes--;
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log("嘲讽剩余有效次数 = " + mProp.EffectTimes);

            // At zero or below, the taunt source is dropped by clearing mSender; this hook does
            // not remove the buff itself.
            if (mProp.EffectTimes <= 0)
                mSender = null;
        }
    }
}
