/*
 * Turns each hit on a unit carrying this buff into a magic damage amount built from the buff's
 * EffectValue. It logs that amount when logging is on and returns it from OnHit.
 */
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone.Instance.Formula;


namespace XSangoCommon.Plugin
{
	public class XSGBuff_FLAME : XSGBuffBase
	{
		public XSGBuff_FLAME()
		{

		}

		public override int OnHit(XSangoVirtualUnit hitter,XSangoVirtualUnit attacker, AttackSource source)
        {
            // The calculation runs on the hit unit. The attacker is passed as the source and the
            // hit unit again as the target.
            int finalEffect = hitter.GetMagicDamage(mProp.EffectValue, attacker, hitter);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log("燃烧效果触发: " + hitter.mInfo.Name + " 效果：" + finalEffect);
            }

            return finalEffect;
        }
	}
}
