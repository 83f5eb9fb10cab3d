/*
 * Adds only conditional logging around the base class's begin and end hooks. Any control immunity
 * comes from XSGBuffBase or from code that checks for this buff, since no property changes here.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;


namespace XSangoCommon.Plugin
{
	public class XSGBuff_IMC : XSGBuffBase
	{
		public XSGBuff_IMC()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin免疫控制效果触发");
            }
            // Logging happens first, then the base hook runs.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend免疫控制效果结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
}
