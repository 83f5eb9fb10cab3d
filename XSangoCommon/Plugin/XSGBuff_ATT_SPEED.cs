using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Attack speed buff: shifts the mirrored attack speed rate by the configured value and sets
    /// the unit's interval between skill launches from the new rate.
    /// </summary>
    public class XSGBuff_ATT_SPEED : XSGBuffBase
    {
        public XSGBuff_ATT_SPEED()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Additive, so overlapping copies stack and each end removes only its own share.
            unitVirtual.mMirrorProp.AttackSpeedRate += mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.AttackSpeedRate, mProp.EffectValue);
            ChangeSkillInterval(unitVirtual);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 攻击速度改变 = " + mProp.EffectValue + "攻击速度 = "
                    + unitVirtual.mMirrorProp.AttackSpeedRate + "技能间隔 = " + unitVirtual.mMirrorProp.LaunchSkillInterval);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.AttackSpeedRate -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.AttackSpeedRate, -mProp.EffectValue);
            ChangeSkillInterval(unitVirtual);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 攻击速度改变 = " + mProp.EffectValue + "攻击速度 = "
                    + unitVirtual.mMirrorProp.AttackSpeedRate + "技能间隔 = " + unitVirtual.mMirrorProp.LaunchSkillInterval);
            }
            base.OnBuffEnd(unitVirtual);
        }

        /// <summary>
        /// The interval is the template interval shortened by the total rate in ten-thousandths:
        /// 2000 ms with a rate of 2500 gives 1500 ms, and the client is told the speed 2000 / 1500.
        /// It is worked out from the template each time, so the end order of overlapping copies
        /// does not matter.
        /// </summary>
        private void ChangeSkillInterval(XSangoVirtualUnit unitVirtual)
        {
            int interval = (int)((long)unitVirtual.mProp.LaunchSkillInterval * (10000 - unitVirtual.mMirrorProp.AttackSpeedRate) / 10000);
            int change = interval - unitVirtual.mMirrorProp.LaunchSkillInterval;
            unitVirtual.mMirrorProp.LaunchSkillInterval = interval;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.LaunchSkillInterval, change);
            // Intervals of zero or less become 1 ms in the launch timer.
            unitVirtual.mUnit.ChangeLaunchSkillInterval(interval);
            unitVirtual.mUnit.SendSkillSpeed(interval);
        }
    }
}
