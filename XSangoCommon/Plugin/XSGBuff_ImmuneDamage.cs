/*
 * Adds only conditional logging around the base class's begin and end hooks. Any damage immunity
 * is applied by XSGBuffBase or by code that checks for this buff, not by these overrides.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_ImmuneDamage : XSGBuffBase
    {
        public XSGBuff_ImmuneDamage()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin免疫一切大于零伤害触发");
            }
            // Calling the base keeps whatever common begin handling XSGBuffBase performs.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend免疫一切大于零伤害结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
