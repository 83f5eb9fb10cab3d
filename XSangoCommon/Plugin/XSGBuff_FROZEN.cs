/*
 * Adds only conditional logging around the base class's begin and end hooks. Any other effect of
 * this buff type comes from XSGBuffBase or from code outside these overrides.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
	public class XSGBuff_FROZEN : XSGBuffBase
	{
		public XSGBuff_FROZEN()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 中冰冻buff");
            }
            // The log line is written before the base hook runs, so it appears ahead of anything
            // the base step does.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 冰冻buff消失");
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
}
