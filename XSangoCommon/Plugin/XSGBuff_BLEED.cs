using CommonAI.Zone.Instance.Formula;


namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Bleed effect: changes no stat on begin or end, and turns each hit into physical damage
    /// scaled from the configured effect value.
    /// </summary>
    public class XSGBuff_BLEED : XSGBuffBase
    {
        public XSGBuff_BLEED()
        {

        }

        public override int OnHit(XSangoVirtualUnit hitter, XSangoVirtualUnit attacker, AttackSource source)
        {
            // The physical counterpart of burning: the hit unit's armour shapes the damage.
            int finalEffect = hitter.GetPhyDamage(mProp.EffectValue, attacker, hitter);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log("流血效果触发: " + hitter.mInfo.Name + " 效果：" + finalEffect);
            }

            return finalEffect;
        }
    }
}
