/*
 * Displacement immunity whose begin and end hooks only log and call the base; this class changes
 * no unit property.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_NOPUSH : XSGBuffBase
    {
        public XSGBuff_NOPUSH()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin位移免疫触发");
            // The base call records the sender in mSender.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend位移免疫结束");
            base.OnBuffEnd(unitVirtual);
        }
    }
}
