/*
 * Stun effect. Begin only logs and records the sender. End calls ClearStun on the unit before the
 * base hook, so the stun is lifted when the buff ends.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_VERTIGO : XSGBuffBase
    {
        public XSGBuff_VERTIGO()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin晕眩效果触发");
            base.OnBuffBegin(unitVirtual,sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin晕眩效果结束");
            // Runs whether or not logging is enabled, and before base.OnBuffEnd.
            unitVirtual.mUnit.ClearStun();
            base.OnBuffEnd(unitVirtual);
        }
    }
}
