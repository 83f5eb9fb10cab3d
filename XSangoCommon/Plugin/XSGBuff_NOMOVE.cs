/*
 * Adds only conditional logging around the base class's begin and end hooks. Any movement
 * restriction comes from XSGBuffBase or from code that checks for this buff, since no unit state
 * changes here.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;


namespace XSangoCommon.Plugin
{
	public class XSGBuff_NOMOVE : XSGBuffBase
	{
		public XSGBuff_NOMOVE()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin定身触发");
            }
            // The base hook runs after logging in both begin and end.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend定身结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
	
}
