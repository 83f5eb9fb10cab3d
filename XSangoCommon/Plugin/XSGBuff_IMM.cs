/*
 * Adds only conditional logging around the base class's begin and end hooks. Any magic damage
 * immunity is applied outside these overrides, since no unit state changes here.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
	public class XSGBuff_IMM : XSGBuffBase
    {
        public XSGBuff_IMM()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin免疫魔法伤害触发");
            }
            // The base hook always runs after the optional log line.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend免疫魔法伤害结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
