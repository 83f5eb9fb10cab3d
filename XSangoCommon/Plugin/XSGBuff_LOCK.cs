/*
 * Adds only conditional logging around the base class's begin and end hooks. Any sealing effect
 * comes from XSGBuffBase or from code that checks for this buff, since no unit state changes here.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance.Formula;



namespace XSangoCommon.Plugin
{
	public class XSGBuff_LOCK : XSGBuffBase
	{
		public XSGBuff_LOCK()
		{
		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log("buffbegin封印效果触发: " + unitVirtual.mInfo.Name);
            }
            // The unit name comes after the message text here, but the begin and end flow matches
            // the other logging-only buffs.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log("buffend封印效果结束: " + unitVirtual.mInfo.Name);
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
}
