/*
 * Armour hooks for the formula plug-in. On begin, the effect value is added to the unit's mirrored
 * physical defence and the change is reported as a validate property event. On end, the same value
 * is subtracted and its negation is reported. A full begin and end pair leaves defence where it
 * started.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Armour buff: adds the configured value to mirrored physical defence and removes it on end.
    /// </summary>
    public class XSGBuff_ARMOR : XSGBuffBase
    {
        public XSGBuff_ARMOR()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Defence 40 with an effect of 15 reads 55 while the buff lasts. Overlapping copies
            // add up and come off in any order.
            unitVirtual.mMirrorProp.PhysicsDefense += mProp.EffectValue;
            // Clients apply deltas, so begin and end send equal and opposite amounts.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.PhysicsDefense, mProp.EffectValue);
            // The log text is built only when logging is on.
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 护甲改变 = " + mProp.EffectValue + "护甲 = "
                    + unitVirtual.mMirrorProp.PhysicsDefense);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            // End removes the current mProp.EffectValue, so that value must not change between
            // begin and end.
            unitVirtual.mMirrorProp.PhysicsDefense -= mProp.EffectValue;
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.PhysicsDefense, -mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 护甲改变 = " + mProp.EffectValue + "护甲 = "
                    + unitVirtual.mMirrorProp.PhysicsDefense);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
