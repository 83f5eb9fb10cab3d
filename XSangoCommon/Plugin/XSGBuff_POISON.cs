/*
 * Poison acts only on hits: OnHit returns EffectValue unchanged, and a non-zero result marks the
 * hit as one that needs damage handling.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_POISON : XSGBuffBase
    {
        public XSGBuff_POISON()
            : base()
        {
        }

        public override int OnHit(XSangoVirtualUnit hitter, XSangoVirtualUnit attacker, AttackSource source)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log("中毒效果触发: " + hitter.mInfo.Name + " 效果：" + mProp.EffectValue);
            // An EffectValue of 0 comes back as 0, the same as the base result.
            return this.mProp.EffectValue;
        }
    }
}
