/*
 * Static helpers for the skill templates' hit chain: critical damage, status tips with hit MP, HP
 * absorb, MP steal, unit template copies and stat limits. Crit rules and limit values come from
 * functions in the Lua script loaded as "skillTemplate". The limit getters log any failure and
 * fall back to a fixed number. Only the minimum hit rate is kept between calls.
 */
using System;
using CommonAI.Zone;
using XSangoCommon.Lua;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    public class XSGSkillTemplateHelper
    {
        public XSGSkillTemplateHelper()
        {
          
        }

        /// <summary>
        /// 10000 means not loaded yet: GetMinHitRateLimit asks Lua while the value is at or above
        /// it, so a value set below 10000 from outside is returned as is.
        /// </summary>
        public static int MinHitRate = 10000;
        public static float CalCriticalDamage(float damage, XSangoVirtualUnit hitter, XSangoVirtualUnit attacker,  AttackSource source)
        {

            ILuaState state = LuaFactory.Instance.Load("skillTemplate");
            bool mustCrit = XSGFormulaHelper.GetInstance().IsCritical(attacker, hitter, source);
            // Requires the attack's properties to be XSangoAttackProperties; with any other type
            // the cast gives null and this line throws.
            int skillID = (source.Attack.Properties as XSangoAttackProperties).fromSkillID;
            bool bGenMustCrit = (bool)state.GetFunction("GenMustCrit").Call(skillID);
            // A pending mustCritNextAction forces a crit unless the script's GenMustCrit returns
            // true for this skill; the result is cast to bool, so that function must return a
            // boolean.
            if (attacker.mMirrorProp.mustCritNextAction && !bGenMustCrit)
                mustCrit = true;
            if (mustCrit)
            {
                //一定暴击
                source.OutIsCritical = true;
                // The float damage is truncated to int before the crit formula sees it.
                damage = XSGFormulaHelper.GetInstance().GetCriticalDamage((int)damage,attacker, hitter,  source);
            }

            return damage;
            
        }

        public static void SendTipsAndMP(XSangoVirtualUnit.UnitBattleStatus status,  int damage,
                                               XSangoVirtualUnit hitter,  XSangoVirtualUnit attacker,
                                                AttackSource source)
        {
            // Absorb and immunity only queue a tip on the hitter, and a normal hit with positive
            // damage also grants the hitter MP; any other status does nothing.
            switch (status)
            {
                case XSangoVirtualUnit.UnitBattleStatus.eABSORB:
                    {
                        hitter.mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_ABSORB);
                        break;
                    }
                case XSangoVirtualUnit.UnitBattleStatus.eImmunity:
                    {
                        hitter.mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_IMMUNITY);
                        break;
                    }
                case XSangoVirtualUnit.UnitBattleStatus.eHitAble:
                    {
                        if (damage > 0)//受击加蓝
                        {
                            int hitMp = XSGFormulaHelper.GetInstance().GetUnitHitedAddMP(hitter, damage);
                            hitter.mUnit.mp += hitMp;
                            hitter.mUnit.SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Hit, hitMp);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        public static void AttackAbsorbHPCheck( AttackSource source, XSangoVirtualUnit attacker,  int damage)
        {
            int AbsorbHP = attacker.mMirrorProp.AbsorbHP;//万分比
            if (AbsorbHP <= 0)
                return;
            // Properties of another type, or a magic attack, end the check without healing.
            XSangoAttackProperties prop = source.Attack.Properties as XSangoAttackProperties;
            if (null == prop)
            {
                return;
            }
            if (prop.attackPropType == XSangoAttackProperties.XSangoAttackPropType.MAGIC)
            {
                return;
            }
            // AbsorbHP is in ten-thousandths: with 1500 and a damage of 400, the rate is 0.15 and
            // the attacker heals 60.
            float absorbRate = (float)AbsorbHP / (float)10000;
            int deltaHP = (int)(damage * absorbRate);
            // Truncation can give 0 for small inputs: 1500 against 5 gives (int)0.75 = 0, and then
            // no HP change or event is sent.
            if (deltaHP > 0)
            {
                attacker.mUnit.hp += deltaHP;
                attacker.mUnit.QueueXSGFloatingNumberEvent(deltaHP);
                attacker.mUnit.SendValidateAbsorbHPEvent(deltaHP, damage, AbsorbHP);
                attacker.mUnit.SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Absorb, deltaHP);
          
            }
        }

        public static void AttackStealMPCheck(AttackSource source, XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, int damage)
        {
            int StealMP = attacker.mMirrorProp.StealMP;
            if (StealMP <= 0)
                return;
            int curMp = hitter.mUnit.CurrentMP;
            // StealMP is a flat amount capped by the hitter's current MP: with 50 to steal and 30
            // left, 30 moves from the hitter to the attacker.
            if (StealMP >= curMp)
                StealMP = curMp;
            hitter.mUnit.mp += -StealMP;
            hitter.mUnit.SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Steal, (-StealMP));
            hitter.mUnit.QueueXSGMPChangeEvent(-StealMP);

            attacker.mUnit.mp += StealMP;
            attacker.mUnit.QueueXSGMPChangeEvent(StealMP);
            attacker.mUnit.SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Steal, StealMP);
        }

        public static UnitInfo GetUnitInfoByID(int id)
        {
            UnitInfo ret = XSGFormulaHelper.DataRoot.Templates.getUnit(id);

            // A clone is returned so callers can change the unit info without touching the shared
            // template.
            return ret.Clone() as UnitInfo;
        }

        public static int GetMaxArmorLimit()
        {
            int value = 0;
            try
            {
                ILuaState state = LuaFactory.Instance.Load("skillTemplate");
                // Lua numbers arrive as double and are truncated to int. A load or call exception
                // is logged and 6600 is used instead, as in the two getters below. Nothing is
                // stored, so every call goes through LuaFactory.Load and the Lua call again.
                value = (int)(double)state.GetFunction("GetMaxArmorLimit").Call();
            }
            catch (Exception e)
            {
                XSGLogger.Instance.LogError("lua skillTemplate GetMaxArmorLimit call {0}", e);
                value = 6600;
            }
            return value;
        }
        public static int GetMaxResistLimit()
        {
            int value = 0;
            try
            {
                ILuaState state = LuaFactory.Instance.Load("skillTemplate");
                value = (int)(double)state.GetFunction("GetMaxResistLimit").Call();
            }
            catch (Exception e)
            {
                XSGLogger.Instance.LogError("lua skillTemplate GetMaxResistLimit call {0}", e);
                value = 6600;
            }
            return value;
        }
        public static int GetMaxCritRateLimit()
        {
            int value = 0;
            try
            {
                ILuaState state = LuaFactory.Instance.Load("skillTemplate");
                value = (int)(double)state.GetFunction("GetMaxCritRateLimit").Call();
            }
            catch (Exception e)
            {
                XSGLogger.Instance.LogError("lua skillTemplate GetMaxCritRateLimit call {0}", e);
                value = 6600;
            }
            return value;
        }

        public static int GetMinHitRateLimit()
        {
            if (MinHitRate >= 10000)
            {
                try
                {
                    ILuaState state = LuaFactory.Instance.Load("skillTemplate");
                    // After one success, or after the 2500 fallback, the value is below 10000 and
                    // later calls skip Lua; a script result of 10000 or more is asked for again on
                    // every call.
                    MinHitRate = (int)(double)state.GetFunction("GetMinHitRateLimit").Call();
                }
                catch (Exception e)
                {
                    XSGLogger.Instance.LogError("lua skillTemplate GetMinHitRateLimit call {0}", e);
                    MinHitRate = 2500;
                }
            }
            return MinHitRate;
        }
    }
}
