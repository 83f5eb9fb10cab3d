/*
 * Logs the buff's EffectValue as its mark id when the buff begins and ends, then defers to the
 * base hooks. No unit state changes here.
 */
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
	public class XSGBuff_MARK : XSGBuffBase
	{
		public XSGBuff_MARK()
		{

		}

		public override void OnBuffBegin (XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 中标记BUFF触发，标记ID =  " + mProp.EffectValue);
            }
            // EffectValue is only read for the log in this class.
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 标记BUFF解除，标记ID =  " + mProp.EffectValue);
            }
            base.OnBuffEnd(unitVirtual);
        }
	}
}
