/*
 * Cleanse effect whose hooks only log and call the base; this class changes no property and
 * removes no other buff.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_PURGE : XSGBuffBase
    {
        public XSGBuff_PURGE()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 净化buff触发(BKB?) = ");
            // The base call keeps mSender set for this buff.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 净化buff结束. = ");
            base.OnBuffEnd(unitVirtual);
        }
    }
}
