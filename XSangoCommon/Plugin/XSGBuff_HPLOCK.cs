/*
 * Adds only conditional logging around the base class's begin and end hooks. Any HP locking is
 * handled by XSGBuffBase or by code outside these overrides, because nothing here touches HP.
 */
using CommonAI.Zone.Instance;
using CommonAI.Zone;
using CommonAI.Zone.Instance.Formula;


namespace XSangoCommon.Plugin
{
	public class XSGBuff_HPLOCK : XSGBuffBase
	{
		public XSGBuff_HPLOCK()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 生命锁定起效.");
            }
            // The base hook is still called, so any bookkeeping the base class does for a buff
            // still runs.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 生命锁定解除.");
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
}
