/*
 * Adds only conditional logging around the base class's begin and end hooks. Whatever hiding does
 * is handled by XSGBuffBase or by code that checks for this buff, not by these overrides.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
	public class XSGBuff_HIDE : XSGBuffBase
    {
        public XSGBuff_HIDE()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin隐藏效果触发");
            }
            // The log is written first and the base hook runs afterwards.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin隐藏效果结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
