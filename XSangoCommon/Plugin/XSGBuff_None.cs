/*
 * Logs the buff's template id when it begins and ends and defers to the base hooks. It changes
 * nothing on the unit itself, matching the Lua buff type shown above.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_None : XSGBuffBase
    {
        public XSGBuff_None()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                // mTemplateID is the only identifying detail logged, since this type has no effect
                // values of its own.
                XSGLogger.GetInstance().Log(
                unitVirtual.mInfo.Name + "buffBegin 特效buff触发 id " + mTemplateID);
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(
                unitVirtual.mInfo.Name + "buffEnd 特效buff结束 id " + mTemplateID);
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
