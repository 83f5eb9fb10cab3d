/*
 * Defines skill templates that turn an attack into a damage value, plus the normal attack template
 * with ID 0. Its OnHit runs a fixed chain: miss or dodge check, base damage, critical roll, the
 * hitter's buff effects, HP absorb, reflected damage, MP steal, tips and hit MP, and finally the
 * HP lock clamp.
 */
using CommonAI.Zone;
using XSangoCommon.Lua;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public abstract class XSGSkillTemplate
    {
        public abstract int GetID();


        /// <summary>
        /// Mind the argument order: OnHit takes the hitter first, while GetSkillDamage takes the
        /// attacker first.
        /// </summary>
        public abstract int OnHit(XSangoVirtualUnit hitter, XSangoVirtualUnit attacker, AttackSource source);

        //获取伤害
        public abstract int GetSkillDamage(XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, AttackSource source);


    }

    internal class XSGSkillTemplate_NormalAttack : XSGSkillTemplate
    {
        public XSGSkillTemplate_NormalAttack()
        {
           
        }
        public override int GetID()
        {
            return 0;
        }

        public override int OnHit(XSangoVirtualUnit hitter, XSangoVirtualUnit attacker, AttackSource source)
        {
            XSangoVirtualUnit.UnitBattleStatus battleStatus = XSGFormulaHelper.GetInstance().IsMissHit(attacker, hitter, source);
            // A miss queues its tip on the attacker and a dodge queues its tip on the hitter; both
            // clear OutIsDamage and return 0 before any damage step runs.
            if (battleStatus == XSangoVirtualUnit.UnitBattleStatus.eMiss)
            {
                attacker.mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_MISS);
                source.OutIsDamage = false;
                return 0;
            }
            else if (battleStatus == XSangoVirtualUnit.UnitBattleStatus.eDodge)
            {
                hitter.mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_DODEG);
                source.OutIsDamage = false;
                return 0;
            }

            int damage = this.GetSkillDamage(attacker, hitter, source);

            
            // Zero damage skips the critical roll, so OutIsCritical cannot be set on this path.
            if (damage != 0)
            {
                damage = (int)XSGSkillTemplateHelper.CalCriticalDamage(

                    damage, hitter, attacker, source);
            }
            
            object[] buffEffect = hitter.CalBuffEffect(attacker, source, damage);
            // CalBuffEffect returns damage at index 0 and a battle status at index 1; the casts
            // require exactly those types.
            XSangoVirtualUnit.UnitBattleStatus attackStatus = (XSangoVirtualUnit.UnitBattleStatus)buffEffect[1];
            damage = (int)buffEffect[0];
            

            XSGSkillTemplateHelper.AttackAbsorbHPCheck(source, attacker, attacker.mMirrorProp.PhysicsAttack);
            //计算铁处女的反弹伤害
            XSGFormulaHelper.GetInstance().CalIronMaidenDamage(damage, attacker, hitter,  source);
            XSGSkillTemplateHelper.AttackStealMPCheck(source, attacker, hitter, damage);

            XSGSkillTemplateHelper.SendTipsAndMP(attackStatus, damage, hitter, attacker, source);
            
            // The lock is applied last, so the tips, hit MP and MP steal above all use the damage
            // from before the lock.
            damage = hitter.CalHPLockEffect(damage);

            
            return damage;
        }

        /// <summary>
        /// 默认伤害值
        /// </summary>
        public override int GetSkillDamage(XSangoVirtualUnit attacker, XSangoVirtualUnit hitter,  AttackSource source)
        {

            // For a physical damage of 200 this gives (int)(200 × 0.75) = 150; the cast truncates.
            return (int)(hitter.GetPhyDamage(attacker.mMirrorProp.PhysicsAttack, attacker, hitter) * 0.75f);
        }
    }
}
