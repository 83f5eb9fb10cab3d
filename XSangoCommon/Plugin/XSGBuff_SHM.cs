/*
 * Magic shield. AbsorbDamage takes incoming damage and, for magic attacks only, subtracts the
 * shield amount left in mProp.EffectValue. It then shrinks the shield by what it absorbed and
 * queues its own removal once the shield is used up. Begin and end only log.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_SHM : XSGBuffBase
    {
        public XSGBuff_SHM()
            : base()
        {
        }
        public int AbsorbDamage(int damage,XSangoVirtualUnit attacker,XSangoVirtualUnit hitter, AttackSource source)
        {
            XSangoAttackProperties prop = source.Attack.Properties as XSangoAttackProperties;
            // Attacks that are not magic pass through unchanged.
            int realDamage = damage;

            if (prop.attackPropType == XSangoAttackProperties.XSangoAttackPropType.MAGIC)
            {
                // Shield 300 and damage 500 give realDamage 200, absorb 300, shield 0 and removal.
                // Damage 120 gives 0 through, absorb 120 and 180 left.
                realDamage = damage - this.mProp.EffectValue;
                if (realDamage < 0)
                    realDamage = 0;
                int absorb = damage - realDamage;
                this.mProp.EffectValue -= absorb;
                if (XSGLogger.LogEnable)
                    XSGLogger.GetInstance().Log(hitter.mInfo.Name + "的魔法护盾吸收伤害 = " + absorb);
                // Removal is queued by template id through AddToBuffRemoveList rather than done on
                // the spot.
                if (this.mProp.EffectValue <= 0)
                    hitter.AddToBuffRemoveList(this.mTemplateID);
            }
            return realDamage;
        }
        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "增加魔法伤害吸收护盾，可吸收伤害 = " + mProp.EffectValue);
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "魔法伤害吸收护盾消失");
            base.OnBuffEnd(unitVirtual);
        }
    }
}
