/*
 * Sleep effect whose begin and end hooks only log and call the base; this class changes no
 * property.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_SLEEP : XSGBuffBase
    {
        public XSGBuff_SLEEP()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Logging runs only when XSGLogger.LogEnable is set; the base call happens either way.
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin沉睡效果触发");
            //沉睡
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin沉睡效果结束");
            base.OnBuffEnd(unitVirtual);
        }
    }
}
