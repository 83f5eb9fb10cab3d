/*
 * Has the unit refresh its hate-system target when the buff begins and again when it ends. This
 * lets target selection react to the buff being applied and being removed. Each refresh happens
 * after the optional log and before the base hook.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

using static CommonAI.Zone.Instance.InstanceUnit;
namespace XSangoCommon.Plugin
{
	public class XSGBuff_NOCONTROL : XSGBuffBase
	{

		public XSGBuff_NOCONTROL()
		{
		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin魅惑触发");
            }
            // The refresh runs before base.OnBuffBegin, so it happens ahead of whatever the base
            // step does.
            unitVirtual.mUnit.UpdateHateSystemTarget();
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend魅惑结束");
            }
            // The refresh on end runs before base.OnBuffEnd.
            unitVirtual.mUnit.UpdateHateSystemTarget();
            base.OnBuffEnd(unitVirtual);
        }
	}
}
