/*
 * Shifts a unit's move speed rate by the buff's EffectValue when the buff begins and shifts it
 * back when it ends. The new rate is applied through ChangeMoveSpeedRate instead of being written
 * to mMirrorProp directly. Each step sends the signed delta as a property validation event before
 * the rate is changed. Begin and end must pair with the same EffectValue, since the end step
 * subtracts rather than restoring a saved rate.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_MOVE_SPEED : XSGBuffBase
    {

        public XSGBuff_MOVE_SPEED()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // The new rate is built from the current mirrored rate, so overlapping buffs add up.
            // For example, 100 with EffectValue -30 becomes 70.
            int moveSpeedRate = unitVirtual.mMirrorProp.MoveSpeedRate; 
            
            moveSpeedRate += mProp.EffectValue; 
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.MoveSpeedRate, mProp.EffectValue);
            // The rate is applied after the event has been sent.
            unitVirtual.ChangeMoveSpeedRate(moveSpeedRate);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 被攻击者移动速度改变 = " + mProp.EffectValue + "移动速度 = "
                    + unitVirtual.mMirrorProp.MoveSpeedRate);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            
            int moveSpeedRate = unitVirtual.mMirrorProp.MoveSpeedRate;

            moveSpeedRate -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.MoveSpeedRate, -mProp.EffectValue);
            // The rate is recomputed from the current value minus this buff's share, so other
            // active speed buffs stay in effect.
            unitVirtual.ChangeMoveSpeedRate(moveSpeedRate);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 被攻击者移动速度改变 = " + mProp.EffectValue + "移动速度 = "
                   + unitVirtual.mMirrorProp.MoveSpeedRate);
            }
            
            base.OnBuffEnd(unitVirtual);
        }
    }
}
