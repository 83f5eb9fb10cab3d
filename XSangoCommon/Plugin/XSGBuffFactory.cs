/*
 * Builds the buff object for a buff template. One shared factory maps the template's BuffType to a
 * concrete XSGBuffBase subclass and falls back to XSGBuff_None for any type it does not list. It
 * then hands the template id, properties and state to SetArg before returning the buff. Each call
 * constructs a new object, so per-buff fields such as POWER's finalEffect or SCOFF's stored cuts
 * belong to that buff alone.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuffFactory
    {
        /// <summary>
        /// The private constructor stores itself in mInstance. That is why GetInstance's bare new
        /// expression both creates and registers the single instance.
        /// </summary>
        private XSGBuffFactory()
        {
            mInstance = this;
        }
        private static XSGBuffFactory mInstance = null;
        /// <summary>
        /// Creates the factory on the first call and returns the same object on every later call.
        /// </summary>
        public static XSGBuffFactory GetInstance()
        {
            if (mInstance == null)
                new XSGBuffFactory();
            return mInstance;
        }

        /// <summary>
        /// prop must be non-null because its BuffType is read before anything else. templateID and
        /// buff are only passed on to SetArg.
        /// </summary>
        public virtual XSGBuffBase CreateXSGBuff(int templateID, XSangoBuffProperties prop,BuffState buff)
        {
            XSGBuffBase newBuff = null;
            // Each case maps one enum value to one class. A new buff type needs its own case here,
            // or it quietly becomes XSGBuff_None.
            switch (prop.BuffType)
			{		
                case XSangoBuffProperties.XSangoBuffType.eVERTIGO://晕眩
                    // The stun buff calls ClearStun on the unit when it ends.
                    newBuff = new XSGBuff_VERTIGO();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eLOCK:
                    newBuff = new XSGBuff_LOCK();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eFROZEN:
                    newBuff = new XSGBuff_FROZEN();
                    break;
                // The sleep buff only logs and records the sender.
                case XSangoBuffProperties.XSangoBuffType.eSLEEP:
                    newBuff = new XSGBuff_SLEEP();
                    break;
                // The blind buff shifts HitRate by EffectValue while it lasts and undoes the shift
                // on end.
                case XSangoBuffProperties.XSangoBuffType.eNOSIGHT:
                    newBuff = new XSGBuff_NOSIGHT();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eNOMAGIC:
                    newBuff = new XSGBuff_NOMAGIC();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eNOCONTROL:
                    newBuff = new XSGBuff_NOCONTROL();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eBLEED:
                    newBuff = new XSGBuff_BLEED();
                    break;
                // The enum is spelled ePOSION and the class XSGBuff_POISON. This buff returns
                // EffectValue from OnHit.
                case XSangoBuffProperties.XSangoBuffType.ePOSION:
                    newBuff = new XSGBuff_POISON();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eFLAME:
                    newBuff = new XSGBuff_FLAME();
                    break;
                // The taunt buff cuts both attacks by a ratio and counts down EffectTimes on each
                // update.
                case XSangoBuffProperties.XSangoBuffType.eSCOFF:
                    newBuff = new XSGBuff_SCOFF();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eHIDE:
                    newBuff = new XSGBuff_HIDE();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eNOMOVE:
                    newBuff = new XSGBuff_NOMOVE();
                    break;
                // The disarm buff interrupts a physical skill that is not a normal skill if one is
                // being cast when it begins.
                case XSangoBuffProperties.XSangoBuffType.eNOPOWER:
                    newBuff = new XSGBuff_NOPOWER();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eHPLOCK:
                    newBuff = new XSGBuff_HPLOCK();
                    break;
                // The displacement-immunity buff only logs and changes no property.
                case XSangoBuffProperties.XSangoBuffType.eNOPUSH:
                    newBuff = new XSGBuff_NOPUSH();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eINVINCIBLE:
                    newBuff = new XSGBuff_INVINCIBLE();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eIMP:
                    newBuff = new XSGBuff_IMP();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eIMM:
                    newBuff = new XSGBuff_IMM();
                    break;
                // The healing buff returns the negated recovery amount from OnHit.
                case XSangoBuffProperties.XSangoBuffType.eREC:
                    newBuff = new XSGBuff_REC();
                    break;
                // The physical shield absorbs damage through its own AbsorbDamage method, not
                // OnHit, so its OnHit stays at the base value of 0.
                case XSangoBuffProperties.XSangoBuffType.eSHP:
                    newBuff = new XSGBuff_SHP();
                    break;
                // The magic counterpart of eSHP; it absorbs only magic attacks.
                case XSangoBuffProperties.XSangoBuffType.eSHM:
                    newBuff = new XSGBuff_SHM();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eIMC:
                    newBuff = new XSGBuff_IMC();
                    break;
                case XSangoBuffProperties.XSangoBuffType.ePOWER://武力
                    // Applies a flat or percentage change to PhysicsAttack, and PhysicsAttack is
                    // clamped to at least 1 when the buff ends.
                    newBuff = new XSGBuff_POWER();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eMAGIC:
                    newBuff = new XSGBuff_MAGIC();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eHPMAX:
                    newBuff = new XSGBuff_HPMAX();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eARMOR:
                    newBuff = new XSGBuff_ARMOR();
                    break;
                // Adds EffectValue to MagicDefence.
                case XSangoBuffProperties.XSangoBuffType.eRESIST:
                    newBuff = new XSGBuff_RESIST();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eDODGE:
                    newBuff = new XSGBuff_DODGE();
                    break;
                // The enum uses ATK and the class uses ATT.
                case XSangoBuffProperties.XSangoBuffType.eATK_SPEED:
                    newBuff = new XSGBuff_ATT_SPEED();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eMOVE_SPEED:
                    newBuff = new XSGBuff_MOVE_SPEED();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eMP_SLOW:
                    newBuff = new XSGBuff_MP_SLOW();
                    break;
                // Adds EffectValue to RecoverHPStage.
                case XSangoBuffProperties.XSangoBuffType.eREC_HP_STAGE:
                    newBuff = new XSGBuff_REC_HP_STAGE();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eABSORB_HP:
                    newBuff = new XSGBuff_ABSORBHP();
                    break;
                // Adds EffectValue to StealMP.
                case XSangoBuffProperties.XSangoBuffType.eSTEALMP:
                    newBuff = new XSGBuff_STEALMP();
                    break;
                // Adds EffectValue to ReboundPhyAtt.
                case XSangoBuffProperties.XSangoBuffType.eRPA:
                    newBuff = new XSGBuff_RPA();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eKRMP:
                    newBuff = new XSGBuff_KRMP();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eMARK:
                    newBuff = new XSGBuff_MARK();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eDEF_PORO:
                    newBuff = new XSGBuff_DEF_PORO();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eHURT_PORO:
                    newBuff = new XSGBuff_HURT_PORO();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eEXPAND:
                    newBuff = new XSGBuff_EXPAND();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eMAGIC_HURT_PORO:
                    newBuff = new XSGBuff_MAGIC_HURT_PORO();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eMAGIC_DEF_PORO:
                    newBuff = new XSGBuff_MAGIC_DEF_PORO();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eHEAL_PORO:
                    newBuff = new XSGBuff_HEAL_PORO();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eCURE_PORO:
                    newBuff = new XSGBuff_CURE_PORO();
                    break;
                // Its own hooks only log and record the sender.
                case XSangoBuffProperties.XSangoBuffType.ePURGE:
                    newBuff = new XSGBuff_PURGE();
                    break;
                // Adds EffectValue to ReducePhysicsDefense.
                case XSangoBuffProperties.XSangoBuffType.eRPD:
                    newBuff = new XSGBuff_RPD();
                    break;
                // Adds EffectValue to ReduceMagicDefense.
                case XSangoBuffProperties.XSangoBuffType.eRMD:
                    newBuff = new XSGBuff_RMD();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eCRIT:
                    newBuff = new XSGBuff_CRIT();
                    break;
                // The class for this case is named XSGBuff_CRIT_RES.
                case XSangoBuffProperties.XSangoBuffType.eCRIT_RESIST:
                    newBuff = new XSGBuff_CRIT_RES();
					break;
                case XSangoBuffProperties.XSangoBuffType.eEXILE:
                    newBuff = new XSGBuff_EXILE();
                    break;
                // The class for this case is named XSGBuff_DEAD_DMG.
                case XSangoBuffProperties.XSangoBuffType.eDead_Dmg:
                    newBuff = new XSGBuff_DEAD_DMG();
                    break;
                case XSangoBuffProperties.XSangoBuffType.eMPMax_Reduce:
                    newBuff = new XSGBuff_MPMAXREDUCE();
                    break;
                // These later enum members have no e prefix; each still maps to its own class.
                case XSangoBuffProperties.XSangoBuffType.ChangeBuffLifetime:
                    newBuff = new XSGBuff_ChangeBuffLifetime();
                    break;
                case XSangoBuffProperties.XSangoBuffType.DeadAwardMP:
                    newBuff = new XSGBuff_DeadAwardMP();
                    break;
                case XSangoBuffProperties.XSangoBuffType.IsLaunchSkillAwardMP:
                    newBuff = new XSGBuff_IsLaunchSkillAwardMP();
                    break;
                case XSangoBuffProperties.XSangoBuffType.ImmuneDamage:
                    newBuff = new XSGBuff_ImmuneDamage();
                    break;
                case XSangoBuffProperties.XSangoBuffType.ExtraReduceDamage:
                    newBuff = new XSGBuff_ExtraReduceDamage();
                    break;
            
                // Any unlisted BuffType gets an XSGBuff_None object rather than null, so a caller
                // receives an object for every type.
                default:
                    newBuff = new XSGBuff_None();
                    break;
			}

            // SetArg runs here so that each returned buff already holds its template id,
            // properties and state before any hook reads mProp.
            if(newBuff != null)
                newBuff.SetArg(templateID, prop, buff);

            return newBuff;
        }
    }
}
