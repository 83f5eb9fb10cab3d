/*
 * Adds only conditional logging around the base class's begin and end hooks. No HP or property
 * changes happen here, so any invincibility comes from elsewhere.
 */
using CommonAI.Zone.Instance.Formula;


namespace XSangoCommon.Plugin
{
	public class XSGBuff_INVINCIBLE : XSGBuffBase
	{
		public XSGBuff_INVINCIBLE()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin无敌触发");
            }
            // The base hook runs after logging, in both begin and end.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend无敌结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
}
