using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Adds the configured value, in ten-thousandths, to the extra reduction of the final damage
    /// the unit takes, and removes it on end.
    /// </summary>
    public class XSGBuff_ExtraReduceDamage : XSGBuffBase
    {
        public XSGBuff_ExtraReduceDamage()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // The property is a short, so the value is narrowed to 16 bits as it is added. The
            // validate-property event has no field for it, so no delta is sent.
            unitVirtual.mMirrorProp.ExtraReduceDamage += (short)mProp.EffectValue;
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 额外减免伤害改变 = " + mProp.EffectValue + "额外减免伤害 = "
                    + unitVirtual.mMirrorProp.ExtraReduceDamage);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.ExtraReduceDamage -= (short)mProp.EffectValue;
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 额外减免伤害改变 = " + mProp.EffectValue + "额外减免伤害 = "
                    + unitVirtual.mMirrorProp.ExtraReduceDamage);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
