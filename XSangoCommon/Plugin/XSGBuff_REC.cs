/*
 * Healing from hits: OnHit asks the hit unit's GetRecValue for the actual amount based on
 * EffectValue and returns it negated.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_REC : XSGBuffBase
    {
        public XSGBuff_REC()
            : base()
        {
        }
        public override int OnHit(XSangoVirtualUnit hitter,XSangoVirtualUnit attacker, AttackSource source)
        {

            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(hitter.mInfo.Name + "buffOnHit治疗buff,效果 = " + (-mProp.EffectValue));
            int realRec = hitter.GetRecValue(this.mProp.EffectValue,attacker,hitter);
            // Negated, so a recovery of 50 comes back as -50 and is still non-zero, which marks
            // the hit as handled.
            return -realRec;
        }
    }
}
