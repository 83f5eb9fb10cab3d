using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Lazily created single factory that maps a buff type to its handler class.
    /// </summary>
    public class XSGBuffFactory
    {
        private XSGBuffFactory()
        {
            // The constructor sets the shared instance itself, which is why the new object's
            // result is discarded below.
            mInstance = this;
        }
        private static XSGBuffFactory mInstance = null;
        public static XSGBuffFactory GetInstance()
        {
            // There is no locking, so the instance is created lazily and not safe for first use
            // from several threads at once.
            if (mInstance == null)
                new XSGBuffFactory();
            return mInstance;
        }

        /// <summary>
        /// Builds a new handler per call, so per-instance state such as stored deltas and shield
        /// pools is never shared.
        /// </summary>
        public virtual XSGBuffBase CreateXSGBuff(int templateID, XSangoBuffProperties prop,BuffState buff)
        {
            XSGBuffBase newBuff = null;
            // Each buff type maps to exactly one handler class.
            switch (prop.BuffType)
			{		
                // Types that need special handling have their own case here.
                case XSangoBuffProperties.BuffType.BT_VERTIGO://晕眩
                    newBuff = new XSGBuff_VERTIGO();
                    break;
                case XSangoBuffProperties.BuffType.BT_LOCK:
                    newBuff = new XSGBuff_LOCK();
                    break;
                case XSangoBuffProperties.BuffType.BT_FROZEN:
                    newBuff = new XSGBuff_FROZEN();
                    break;
                case XSangoBuffProperties.BuffType.BT_SLEEP:
                    newBuff = new XSGBuff_SLEEP();
                    break;
                case XSangoBuffProperties.BuffType.BT_NOSIGHT:
                    newBuff = new XSGBuff_NOSIGHT();
                    break;
                case XSangoBuffProperties.BuffType.BT_NOMAGIC:
                    newBuff = new XSGBuff_NOMAGIC();
                    break;
                case XSangoBuffProperties.BuffType.BT_NOCONTROL:
                    newBuff = new XSGBuff_NOCONTROL();
                    break;
                case XSangoBuffProperties.BuffType.BT_BLEED:
                    newBuff = new XSGBuff_BLEED();
                    break;
                case XSangoBuffProperties.BuffType.BT_POISON:
                    newBuff = new XSGBuff_POISON();
                    break;
                case XSangoBuffProperties.BuffType.BT_FLAME:
                    newBuff = new XSGBuff_FLAME();
                    break;
                case XSangoBuffProperties.BuffType.BT_SCOFF:
                    newBuff = new XSGBuff_SCOFF();
                    break;
                case XSangoBuffProperties.BuffType.BT_HIDE:
                    newBuff = new XSGBuff_HIDE();
                    break;
                case XSangoBuffProperties.BuffType.BT_NOMOVE:
                    newBuff = new XSGBuff_NOMOVE();
                    break;
                case XSangoBuffProperties.BuffType.BT_NOPOWER:
                    newBuff = new XSGBuff_NOPOWER();
                    break;
                case XSangoBuffProperties.BuffType.BT_HPLOCK:
                    newBuff = new XSGBuff_HPLOCK();
                    break;
                case XSangoBuffProperties.BuffType.BT_NOPUSH:
                    newBuff = new XSGBuff_NOPUSH();
                    break;
                case XSangoBuffProperties.BuffType.BT_INVINCIBLE:
                    newBuff = new XSGBuff_INVINCIBLE();
                    break;
                case XSangoBuffProperties.BuffType.BT_IMP:
                    newBuff = new XSGBuff_IMP();
                    break;
                case XSangoBuffProperties.BuffType.BT_IMM:
                    newBuff = new XSGBuff_IMM();
                    break;
                case XSangoBuffProperties.BuffType.BT_REC:
                    newBuff = new XSGBuff_REC();
                    break;
                case XSangoBuffProperties.BuffType.BT_SHP:
                    newBuff = new XSGBuff_SHP();
                    break;
                case XSangoBuffProperties.BuffType.BT_SHM:
                    newBuff = new XSGBuff_SHM();
                    break;
                case XSangoBuffProperties.BuffType.BT_IMC:
                    newBuff = new XSGBuff_IMC();
                    break;
                case XSangoBuffProperties.BuffType.BT_POWER://武力
                    newBuff = new XSGBuff_POWER();
                    break;
                case XSangoBuffProperties.BuffType.BT_MAGIC:
                    newBuff = new XSGBuff_MAGIC();
                    break;
                case XSangoBuffProperties.BuffType.BT_HPMAX:
                    newBuff = new XSGBuff_HPMAX();
                    break;
                case XSangoBuffProperties.BuffType.BT_ARMOR:
                    newBuff = new XSGBuff_ARMOR();
                    break;
                case XSangoBuffProperties.BuffType.BT_RESIST:
                    newBuff = new XSGBuff_RESIST();
                    break;
                case XSangoBuffProperties.BuffType.BT_DODGE:
                    newBuff = new XSGBuff_DODGE();
                    break;
                case XSangoBuffProperties.BuffType.BT_ATT_SPEED:
                    newBuff = new XSGBuff_ATT_SPEED();
                    break;
                case XSangoBuffProperties.BuffType.BT_MOVE_SPEED:
                    newBuff = new XSGBuff_MOVE_SPEED();
                    break;
                case XSangoBuffProperties.BuffType.BT_MP_SLOW:
                    newBuff = new XSGBuff_MP_SLOW();
                    break;
                case XSangoBuffProperties.BuffType.BT_REC_HP_STAGE:
                    newBuff = new XSGBuff_REC_HP_STAGE();
                    break;
                case XSangoBuffProperties.BuffType.BT_ABSORBHP:
                    newBuff = new XSGBuff_ABSORBHP();
                    break;
                case XSangoBuffProperties.BuffType.BT_STEALMP:
                    newBuff = new XSGBuff_STEALMP();
                    break;
                case XSangoBuffProperties.BuffType.BT_RPA:
                    newBuff = new XSGBuff_RPA();
                    break;
                case XSangoBuffProperties.BuffType.BT_KRMP:
                    newBuff = new XSGBuff_KRMP();
                    break;
                case XSangoBuffProperties.BuffType.BT_MARK:
                    newBuff = new XSGBuff_MARK();
                    break;
                case XSangoBuffProperties.BuffType.BT_DEF_PORO:
                    newBuff = new XSGBuff_DEF_PORO();
                    break;
                case XSangoBuffProperties.BuffType.BT_HURT_PORO:
                    newBuff = new XSGBuff_HURT_PORO();
                    break;
                case XSangoBuffProperties.BuffType.BT_EXPAND:
                    newBuff = new XSGBuff_EXPAND();
                    break;
                case XSangoBuffProperties.BuffType.BT_MAGIC_HURT_PORO:
                    newBuff = new XSGBuff_MAGIC_HURT_PORO();
                    break;
                case XSangoBuffProperties.BuffType.BT_MAGIC_DEF_PORO:
                    newBuff = new XSGBuff_MAGIC_DEF_PORO();
                    break;
                case XSangoBuffProperties.BuffType.BT_HEAL_PORO:
                    newBuff = new XSGBuff_HEAL_PORO();
                    break;
                case XSangoBuffProperties.BuffType.BT_CURE_PORO:
                    newBuff = new XSGBuff_CURE_PORO();
                    break;
                case XSangoBuffProperties.BuffType.BT_PURGE:
                    newBuff = new XSGBuff_PURGE();
                    break;
                case XSangoBuffProperties.BuffType.BT_RPD:
                    newBuff = new XSGBuff_RPD();
                    break;
                case XSangoBuffProperties.BuffType.BT_RMD:
                    newBuff = new XSGBuff_RMD();
                    break;
                case XSangoBuffProperties.BuffType.BT_CRIT:
                    newBuff = new XSGBuff_CRIT();
                    break;
                case XSangoBuffProperties.BuffType.BT_CRIT_RES:
                    newBuff = new XSGBuff_CRIT_RES();
					break;
                case XSangoBuffProperties.BuffType.BT_EXILE:
                    newBuff = new XSGBuff_EXILE();
                    break;
                case XSangoBuffProperties.BuffType.BT_DEAD_DMG:
                    newBuff = new XSGBuff_DEAD_DMG();
                    break;
                case XSangoBuffProperties.BuffType.BT_MPMAXREDUCE:
                    newBuff = new XSGBuff_MPMAXREDUCE();
                    break;
                case XSangoBuffProperties.BuffType.BT_ChangeBuffLifetime:
                    newBuff = new XSGBuff_ChangeBuffLifetime();
                    break;
                case XSangoBuffProperties.BuffType.BT_DeadAwardMP:
                    newBuff = new XSGBuff_DeadAwardMP();
                    break;
                case XSangoBuffProperties.BuffType.BT_IsLaunchSkillAwardMP:
                    newBuff = new XSGBuff_IsLaunchSkillAwardMP();
                    break;
                case XSangoBuffProperties.BuffType.BT_ImmuneDamage:
                    newBuff = new XSGBuff_ImmuneDamage();
                    break;
                case XSangoBuffProperties.BuffType.BT_ExtraReduceDamage:
                    newBuff = new XSGBuff_ExtraReduceDamage();
                    break;
            
                // Unknown or new types get a no-op handler, never null, so callers may use the
                // result without checking.
                default:
                    newBuff = new XSGBuff_None();
                    break;
			}

            // Always true given the default case, but it keeps SetArg from running on null if a
            // case ever yields nothing.
            if(newBuff != null)
                newBuff.SetArg(templateID, prop, buff);

            return newBuff;
        }
    }
}
