using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Exile effect: changes no unit property (none carries its name), so begin and end only log
    /// and defer to the base; any effect is left to code that checks this buff type.
    /// </summary>
    public class XSGBuff_EXILE : XSGBuffBase
    {
        public XSGBuff_EXILE()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 放逐效果触发");
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 放逐效果结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
