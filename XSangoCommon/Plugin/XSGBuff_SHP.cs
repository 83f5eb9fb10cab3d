/*
 * Physical shield. For physical attacks only, AbsorbDamage lets through whatever damage exceeds
 * the remaining shield in mProp.EffectValue, lowers the shield by the absorbed amount and queues
 * its own removal when the shield reaches zero. Begin and end only log.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_SHP : XSGBuffBase
    {
        public XSGBuff_SHP()
            : base()
        {
        }
        public int AbsorbDamage(int damage,XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, AttackSource source)
        {
            XSangoAttackProperties prop = source.Attack.Properties as XSangoAttackProperties;
            //物理攻击
            int realDamage = damage;
            // Magic and any other attack type keep their full damage.
            if (prop.attackPropType == XSangoAttackProperties.XSangoAttackPropType.PHYSICAL)
            {
                // Shield 250 and damage 100 give 0 through, absorb 100 and 150 left. A later hit
                // of 400 lets 250 through, empties the shield and queues removal.
                realDamage = damage - this.mProp.EffectValue;
                if (realDamage < 0)
                    realDamage = 0;
                int absorb = damage - realDamage;
                this.mProp.EffectValue -= absorb;
                if (XSGLogger.LogEnable)
                    XSGLogger.GetInstance().Log(hitter.mInfo.Name + "的物理护盾吸收伤害 = " + absorb);
                // Queues removal by template id; the shield stays attached until that list is
                // processed.
                if (this.mProp.EffectValue <= 0)
                    hitter.AddToBuffRemoveList(this.mTemplateID);
            }
            return realDamage;
        }
        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "增加物理伤害吸收护盾，可吸收伤害 = " + mProp.EffectValue);
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "物理伤害吸收护盾消失");
            base.OnBuffEnd(unitVirtual);
        }
    }
}
