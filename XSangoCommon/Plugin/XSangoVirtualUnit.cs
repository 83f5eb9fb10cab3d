using System;
using System.Collections.Generic;

using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon.Zone;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// The battle logic of one unit, behind XSangoFormula. It keeps the unit's template values
    /// (mProp) and the live values that buffs change and formulas read (mMirrorProp, a copy made
    /// at start), one XSGBuffBase handler per active buff state, and works out hits, shields,
    /// immunities, healing and the control flags from them.
    /// </summary>
    public class XSangoVirtualUnit
    {
        /// <summary>
        /// Outcome of a hit. CalBuffEffect returns it with the damage; SendTipsAndMP picks the tip
        /// or the hit MP from it.
        /// </summary>
        public enum UnitBattleStatus
        {
            eNone,
            eMiss,
            eDodge,
            eABSORB,
            eImmunity,
            eHitAble,
        }

        public readonly XSangoUnit mUnit = null;
        public readonly UnitInfo mInfo = null;
        /// <summary>
        /// The template values. Percentage buffs take their share from these, so they do not
        /// compound with each other.
        /// </summary>
        public readonly XSangoUnitProperties mProp = null;
        /// <summary>
        /// The live values: buffs change them and every formula reads them.
        /// </summary>
        public readonly XSangoUnitProperties mMirrorProp = null;

        /// <summary>
        /// Raised on a hit whose damage would kill this unit, before the damage is applied.
        /// </summary>
        public event Action<XSangoVirtualUnit, AttackSource> OnFatalDeadHit;

        /// <summary>
        /// One handler per active buff state, kept in the order the buffs began.
        /// </summary>
        private readonly Dictionary<BuffState, XSGBuffBase> mBuffMap = new Dictionary<BuffState, XSGBuffBase>();
        private readonly List<XSGBuffBase> mBuffList = new List<XSGBuffBase>();
        /// <summary>
        /// The template of each active halo buff this unit gave itself, to hand on to allies.
        /// </summary>
        private readonly Dictionary<XSGBuffBase, BuffTemplate> mHaloBuffs = new Dictionary<XSGBuffBase, BuffTemplate>();
        /// <summary>
        /// Allies in view and inside the scene, which carry this unit's halo buffs.
        /// </summary>
        private readonly List<XSangoUnit> mHaloTargets = new List<XSangoUnit>();
        /// <summary>
        /// Buff templates to remove on the next Update, so a hit in progress still sees them.
        /// </summary>
        private readonly List<int> mBuffRemoveList = new List<int>();
        private readonly List<XSGListenerAdapter> mSceneListeners = new List<XSGListenerAdapter>();

        /// <summary>
        /// The last hit this unit took in this update and the unit that sent the buff now being
        /// added. A debuff added by the attacker of that hit can be resisted by its skill level.
        /// </summary>
        private XSangoVirtualUnit mLastAttacker = null;
        private AttackSource mLastSource = null;
        private XSangoVirtualUnit mBuffSender = null;

        public XSangoVirtualUnit(InstanceUnit owner, UnitInfo info, XSangoUnitProperties prop)
        {
            mUnit = owner as XSangoUnit;
            mInfo = info;
            mProp = prop;
            mMirrorProp = mProp.Clone() as XSangoUnitProperties;
            // The formulas read skill levels from the copy. It is new, so its maps are built
            // once; the template may be shared (a summon batch shares one UnitInfo) and is left
            // alone.
            mMirrorProp.InitUnitPropertiesData();
            mUnit.SetVirtual(this);
        }

        public XSangoScene XSGScene
        {
            get
            {
                return mUnit.XSGScene;
            }
        }

        #region 控制状态
        /// <summary>
        /// Stun, freeze and sleep: no moving, attacking or casting.
        /// </summary>
        public bool hasStunBuff
        {
            get
            {
                return HasBuffType(XSangoBuffProperties.XSangoBuffType.eVERTIGO)
                    || HasBuffType(XSangoBuffProperties.XSangoBuffType.eFROZEN)
                    || HasBuffType(XSangoBuffProperties.XSangoBuffType.eSLEEP);
            }
        }

        /// <summary>
        /// Silence: only normal attacks.
        /// </summary>
        public bool hasSilenceBuff
        {
            get
            {
                return HasBuffType(XSangoBuffProperties.XSangoBuffType.eNOMAGIC);
            }
        }

        /// <summary>
        /// Charm: the unit takes its allies for enemies.
        /// </summary>
        public bool hasNOCONTROLBuff
        {
            get
            {
                return HasBuffType(XSangoBuffProperties.XSangoBuffType.eNOCONTROL);
            }
        }

        public bool HasNOCONTROLBuff()
        {
            return hasNOCONTROLBuff;
        }

        /// <summary>
        /// Taunt: the unit must attack the taunter.
        /// </summary>
        public bool hasSCOFFBuff
        {
            get
            {
                return HasBuffType(XSangoBuffProperties.XSangoBuffType.eSCOFF);
            }
        }

        /// <summary>
        /// Disarm: no physical skills but the normal attack.
        /// </summary>
        public bool hasNOPOWERBuff
        {
            get
            {
                return HasBuffType(XSangoBuffProperties.XSangoBuffType.eNOPOWER);
            }
        }

        /// <summary>
        /// The latest taunt on the unit; its mSender is the taunter. Null when there is none.
        /// </summary>
        public XSGBuff_SCOFF GetScoffBuff()
        {
            for (int i = mBuffList.Count - 1; i >= 0; --i)
            {
                if (mBuffList[i] is XSGBuff_SCOFF scoff)
                {
                    return scoff;
                }
            }
            return null;
        }

        private bool HasBuffType(XSangoBuffProperties.XSangoBuffType type)
        {
            return GetBuff(type) != null;
        }

        private XSGBuffBase GetBuff(XSangoBuffProperties.XSangoBuffType type)
        {
            for (int i = 0; i < mBuffList.Count; ++i)
            {
                if (mBuffList[i].mProp.BuffType == type)
                {
                    return mBuffList[i];
                }
            }
            return null;
        }
        #endregion

        #region 引擎回调
        /// <summary>
        /// Works out the damage of a hit on this unit. A hit from a buff goes to that buff's
        /// handler; any other hit goes to the skill template named by the attack (0 is the
        /// normal attack).
        /// </summary>
        public int OnHit(XSangoVirtualUnit attacker, AttackSource source)
        {
            int damage = 0;
            if (source.FromBuff != null)
            {
                XSGBuffBase buff = null;
                foreach (KeyValuePair<BuffState, XSGBuffBase> pair in mBuffMap)
                {
                    if (pair.Key.Data == source.FromBuff)
                    {
                        buff = pair.Value;
                        break;
                    }
                }
                // The handler of the buff state whose template made the hit. A buff that has
                // already ended does nothing.
                if (buff != null)
                {
                    damage = buff.OnHit(this, attacker, source);
                }
            }
            else
            {
                mLastAttacker = attacker;
                mLastSource = source;
                XSangoAttackProperties prop = source.Attack.Properties as XSangoAttackProperties;
                XSGSkillTemplate template = XSGSkillTemplateManager.GetInstance().GetSkillTemplate(prop.fromXSGSkillTemplateID);
                if (template == null)
                {
                    XSGLogger.GetInstance().LogError("不存在技能逻辑模板ID=" + prop.fromXSGSkillTemplateID);
                    return 0;
                }
                damage = template.OnHit(this, attacker, source);
            }

            if (damage > 0 && damage >= mUnit.current_hp && OnFatalDeadHit != null)
            {
                OnFatalDeadHit(attacker, source);
            }

            if (damage != 0)
            {
                SendValidateHit(damage, attacker, source);
            }
            return damage;
        }

        /// <summary>
        /// Records the hit for the battle check: who hit, with what, and the HP it costs.
        /// </summary>
        private void SendValidateHit(int damage, XSangoVirtualUnit attacker, AttackSource source)
        {
            XSGValidateHitHPEvent evt = new XSGValidateHitHPEvent();
            evt.damage = damage;
            evt.attackUnitID = attacker.mUnit.ID;
            if (source.FromBuff != null)
            {
                evt.IsBuff = true;
                evt.attackBuffID = source.FromBuff.TemplateID;
            }
            else
            {
                int skillID = (source.Attack.Properties as XSangoAttackProperties).fromSkillID;
                if (attacker.mUnit.IsNormalSkill(skillID))
                {
                    evt.IsNormal = true;
                }
                else
                {
                    evt.IsSkill = true;
                    evt.attackSkillID = skillID;
                }
            }
            mUnit.SendValidateHitHPEvent(evt);
            mUnit.SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Hit, -damage);
        }

        /// <summary>
        /// The unit died for good: its killer gains the kill reward MP, with the chance this unit's
        /// DeadAwardMP gives (ten-thousandths).
        /// </summary>
        public void OnUnitDead(InstanceUnit killer)
        {
            XSangoUnit killerUnit = killer as XSangoUnit;
            if (killerUnit == null || killerUnit.GetVirtual() == null)
            {
                return;
            }
            if (mUnit.RandomN.Next(10000) >= mMirrorProp.DeadAwardMP)
            {
                return;
            }
            int mp = XSGFormulaHelper.GetInstance().GetKillRewardMP(killerUnit.GetVirtual());
            if (mp != 0)
            {
                killerUnit.mp += mp;
                killerUnit.SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.KillReward, mp);
                if (XSGLogger.LogEnable)
                {
                    XSGLogger.GetInstance().Log(killerUnit.DesName + " 击杀 " + mUnit.DesName + " 获得怒气 = " + mp);
                }
            }
        }

        /// <summary>
        /// A buff begins on this unit: a handler is made for it and started.
        /// </summary>
        public void OnBuffBegin(BuffState buff, XSangoVirtualUnit sender)
        {
            BuffTemplate template = buff.Data;
            // Each handler gets its own copy of the properties, so shield pools and counts that it
            // uses up are not shared with other units carrying the same buff.
            XSangoBuffProperties prop = (template.Properties as XSangoBuffProperties).Clone() as XSangoBuffProperties;
            XSGBuffBase handler = XSGBuffFactory.GetInstance().CreateXSGBuff(template.TemplateID, prop, buff);
            // Registered first, so the control flags already count it while it starts.
            mBuffMap[buff] = handler;
            mBuffList.Add(handler);
            handler.OnBuffBegin(this, sender);
            // A purge takes off this unit's dispellable debuffs, each ending as any other buff.
            if (handler is XSGBuff_PURGE)
            {
                foreach (XSGBuffBase other in mBuffList.ToArray())
                {
                    if (other.mProp.IsDispelable && other.mProp.IsDebuff)
                    {
                        RemoveBuff(other.mTemplateID);
                    }
                }
            }

            if (prop.IsHaloBuff && sender == this)
            {
                mHaloBuffs[handler] = template;
                for (int i = 0; i < mHaloTargets.Count; ++i)
                {
                    AddHaloBuff(mHaloTargets[i], template);
                }
            }
        }

        public void OnBuffUpdate(BuffState buff, int time)
        {
            XSGBuffBase handler = null;
            if (!mBuffMap.TryGetValue(buff, out handler))
            {
                return;
            }
            handler.OnBuffUpdate(this);
            // A taunt that has used up its count drops its taunter and is ended here.
            if (handler is XSGBuff_SCOFF && handler.mSender == null)
            {
                AddToBuffRemoveList(handler.mTemplateID);
            }
        }

        public void OnBuffEnd(BuffState buff)
        {
            XSGBuffBase handler = null;
            if (!mBuffMap.TryGetValue(buff, out handler))
            {
                return;
            }
            // Taken out first, so the control flags no longer count it while it ends.
            mBuffMap.Remove(buff);
            mBuffList.Remove(handler);
            handler.OnBuffEnd(this);

            BuffTemplate haloTemplate = null;
            if (mHaloBuffs.TryGetValue(handler, out haloTemplate))
            {
                mHaloBuffs.Remove(handler);
                for (int i = 0; i < mHaloTargets.Count; ++i)
                {
                    mHaloTargets[i].RemoveBuff(haloTemplate.TemplateID);
                }
            }
            handler.Dispose();
        }

        public bool TryLaunchSkill(SkillTemplate skill)
        {
            return mUnit.TryLaunchSkill(skill);
        }

        public bool TryAddBuff(InstanceUnit unit, InstanceUnit sender, ref BuffTemplate buff)
        {
            XSangoUnit senderUnit = sender as XSangoUnit;
            mBuffSender = (senderUnit != null) ? senderUnit.GetVirtual() : null;
            return mUnit.TryAddBuff(unit, sender, ref buff);
        }

        public bool TrySummonUnit(InstanceUnit owner, SummonUnit summon, ref UnitInfo summonUnit, ref string name)
        {
            return mUnit.TrySummonUnit(owner, summon, ref summonUnit, ref name);
        }

        /// <summary>
        /// A unit trigger fired. Nothing in the battle logic reacts to it; it is only logged.
        /// </summary>
        public void OnTriggerStart(InstanceUnit unit, TriggerState trigger, InstanceUnit target)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(mUnit.DesName + " 触发器触发");
            }
        }

        /// <summary>
        /// Runs each unit update: removes the buffs queued for removal and forgets the last hit.
        /// </summary>
        public void Update()
        {
            mLastAttacker = null;
            mLastSource = null;
            if (mBuffRemoveList.Count == 0)
            {
                return;
            }
            // Copied first, because each removal ends a buff and may queue another.
            int[] ids = mBuffRemoveList.ToArray();
            mBuffRemoveList.Clear();
            for (int i = 0; i < ids.Length; ++i)
            {
                RemoveBuff(ids[i]);
            }
        }
        #endregion

        #region 伤害计算
        /// <summary>
        /// Applies the buffs and shields of both sides to a hit's damage. Returns
        /// {int damage, UnitBattleStatus}: eImmunity when an immunity stops it, eABSORB when a
        /// shield takes all of it, eHitAble otherwise.
        /// </summary>
        public object[] CalBuffEffect(XSangoVirtualUnit attacker, AttackSource source, int damage)
        {
            if (damage <= 0)
            {
                return new object[] { damage, UnitBattleStatus.eHitAble };
            }
            XSangoAttackProperties.XSangoAttackPropType type = (source.Attack.Properties as XSangoAttackProperties).attackPropType;
            bool isPhysical = type == XSangoAttackProperties.XSangoAttackPropType.PHYSICAL;
            bool isMagic = type == XSangoAttackProperties.XSangoAttackPropType.MAGIC;

            if (HasBuffType(XSangoBuffProperties.XSangoBuffType.eINVINCIBLE)
                || HasBuffType(XSangoBuffProperties.XSangoBuffType.ImmuneDamage)
                || (isPhysical && HasBuffType(XSangoBuffProperties.XSangoBuffType.eIMP))
                || (isMagic && HasBuffType(XSangoBuffProperties.XSangoBuffType.eIMM)))
            {
                return new object[] { 0, UnitBattleStatus.eImmunity };
            }

            // All rates are in ten-thousandths: the attacker's dealt-damage rate (10000 = 100%)
            // and the hitter's taken-damage change (0 = unchanged) of the attack's kind, then the
            // attacker's final bonus, then the extra add and reduce.
            float rate = 1.0f;
            if (isPhysical)
            {
                rate = attacker.mMirrorProp.hurtPoro / 10000.0f * (10000 + mMirrorProp.defPoro) / 10000.0f;
            }
            else if (isMagic)
            {
                rate = attacker.mMirrorProp.magicHurtPoro / 10000.0f * (10000 + mMirrorProp.magicDefPoro) / 10000.0f;
            }
            rate = rate * (10000 + attacker.mMirrorProp.dmgPoro) / 10000.0f;
            rate = rate * (10000 + attacker.mMirrorProp.ExtraAddDamage) / 10000.0f;
            rate = rate * (10000 - mMirrorProp.ExtraReduceDamage) / 10000.0f;
            damage = Math.Max((int)(damage * rate), 0);
            if (damage == 0)
            {
                return new object[] { damage, UnitBattleStatus.eHitAble };
            }

            // The unit's own shield of the attack's kind, then the shield buffs.
            if (isPhysical)
            {
                damage = AbsorbByShield(damage, XSGValidatePropertyEvent.BaseProperty.AbsorbPhyAtt);
            }
            else if (isMagic)
            {
                damage = AbsorbByShield(damage, XSGValidatePropertyEvent.BaseProperty.AbsorbMagAtt);
            }
            // A copy of the list, as an emptied shield only queues its removal.
            XSGBuffBase[] buffs = mBuffList.ToArray();
            for (int i = 0; i < buffs.Length && damage > 0; ++i)
            {
                if (buffs[i] is XSGBuff_SHP shp)
                {
                    damage = shp.AbsorbDamage(damage, attacker, this, source);
                }
                else if (buffs[i] is XSGBuff_SHM shm)
                {
                    damage = shm.AbsorbDamage(damage, attacker, this, source);
                }
            }
            if (damage <= 0)
            {
                return new object[] { 0, UnitBattleStatus.eABSORB };
            }
            return new object[] { damage, UnitBattleStatus.eHitAble };
        }

        /// <summary>
        /// The unit's own shield (AbsorbPhyAtt or AbsorbMagAtt): -1 takes every hit, a positive
        /// value takes damage until it is used up, 0 is no shield.
        /// </summary>
        private int AbsorbByShield(int damage, XSGValidatePropertyEvent.BaseProperty shield)
        {
            bool isPhysical = shield == XSGValidatePropertyEvent.BaseProperty.AbsorbPhyAtt;
            int pool = isPhysical ? mMirrorProp.AbsorbPhyAtt : mMirrorProp.AbsorbMagAtt;
            if (pool == -1)
            {
                return 0;
            }
            if (pool <= 0)
            {
                return damage;
            }
            int absorb = Math.Min(damage, pool);
            if (isPhysical)
            {
                mMirrorProp.AbsorbPhyAtt -= absorb;
            }
            else
            {
                mMirrorProp.AbsorbMagAtt -= absorb;
            }
            mUnit.SendValidateUniquePropertyEvent(shield, -absorb);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(mInfo.Name + (isPhysical ? " 物理" : " 魔法") + "护盾吸收伤害 = " + absorb);
            }
            return damage - absorb;
        }

        /// <summary>
        /// While an HP lock is on, a hit cannot take the unit below the lock's value (at least
        /// 1 HP); the damage is cut to what the lock allows.
        /// </summary>
        public int CalHPLockEffect(int damage)
        {
            XSGBuffBase hpLock = GetBuff(XSangoBuffProperties.XSangoBuffType.eHPLOCK);
            if (hpLock == null || damage <= 0)
            {
                return damage;
            }
            int lockHP = Math.Max(hpLock.mProp.EffectValue, 1);
            int allowed = Math.Max(mUnit.current_hp - lockHP, 0);
            if (damage <= allowed)
            {
                return damage;
            }
            int locked = damage - allowed;
            mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_LOCKHP);
            mUnit.SendValidateLockHPEvent(locked);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(mInfo.Name + " 生命锁定抵消伤害 = " + locked);
            }
            return allowed;
        }

        /// <summary>
        /// Physical damage of an attack value on hitter: the hitter's armour, less the share the
        /// attacker ignores, takes its value off the attack, but never more than the armour limit's
        /// share of it.
        /// </summary>
        public int GetPhyDamage(int attack, XSangoVirtualUnit attacker, XSangoVirtualUnit hitter)
        {
            return CalDefenseDamage(attack, hitter.mMirrorProp.PhysicsDefense,
                attacker.mMirrorProp.ReducePhysicsDefense, XSGSkillTemplateHelper.GetMaxArmorLimit());
        }

        /// <summary>
        /// Magic damage of an attack value on hitter, as GetPhyDamage with magic defence, the
        /// attacker's magic penetration and the resist limit.
        /// </summary>
        public int GetMagicDamage(int attack, XSangoVirtualUnit attacker, XSangoVirtualUnit hitter)
        {
            return CalDefenseDamage(attack, hitter.mMirrorProp.MagicDefence,
                attacker.mMirrorProp.ReduceMagicDefense, XSGSkillTemplateHelper.GetMaxResistLimit());
        }

        /// <summary>
        /// Ignore and limit are in ten-thousandths. For example attack 1000, defence 400 with 2500
        /// ignored gives 1000 - 300 = 700; defence 900 would be held to 6600 of 10000, giving 340.
        /// </summary>
        private static int CalDefenseDamage(int attack, int defense, int reduceDefense, int maxLimit)
        {
            reduceDefense = Math.Min(Math.Max(reduceDefense, 0), 10000);
            int realDefense = Math.Max(defense * (10000 - reduceDefense) / 10000, 0);
            int maxReduce = (int)((long)attack * maxLimit / 10000);
            return Math.Max(attack - Math.Min(realDefense, maxReduce), 0);
        }

        /// <summary>
        /// Healing from value that attacker gives hitter: raised by the attacker's CureAllAddRate,
        /// then scaled by the attacker's curePoro and the hitter's healPoro (ten-thousandths).
        /// </summary>
        public int GetRecValue(int value, XSangoVirtualUnit attacker, XSangoVirtualUnit hitter)
        {
            float rate = (10000 + attacker.mMirrorProp.CureAllAddRate) / 10000.0f
                * attacker.mMirrorProp.curePoro / 10000.0f
                * hitter.mMirrorProp.healPoro / 10000.0f;
            return Math.Max((int)(value * rate), 0);
        }
        #endregion

        #region buff
        /// <summary>
        /// Whether a buff may land on this unit. A master buff always lands. Otherwise it is
        /// refused when its type is in ImmuneState, when it is a control buff under control
        /// immunity, when its kind meets physical or magic immunity, or, for a debuff sent by the
        /// attacker of this update's hit, when the skill level roll resists it.
        /// </summary>
        public bool CanAddBuff(BuffTemplate buff)
        {
            XSangoBuffProperties prop = buff.Properties as XSangoBuffProperties;
            if (prop == null || prop.IsFromMaster)
            {
                return true;
            }
            if (IsImmuneState(prop.BuffType)
                || (IsControlBuff(prop.BuffType) && (HasBuffType(XSangoBuffProperties.XSangoBuffType.eIMC)
                    || HasBuffType(XSangoBuffProperties.XSangoBuffType.EmptyControl))))
            {
                mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_IMMUNITY);
                return false;
            }
            if ((prop.BuffPropType == XSangoAttackProperties.XSangoAttackPropType.PHYSICAL && HasBuffType(XSangoBuffProperties.XSangoBuffType.eIMP))
                || (prop.BuffPropType == XSangoAttackProperties.XSangoAttackPropType.MAGIC && HasBuffType(XSangoBuffProperties.XSangoBuffType.eIMM)))
            {
                mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_IMMUNITY);
                return false;
            }
            // Halo buffs always land.
            if (prop.IsDebuff && !prop.IsHaloBuff && mLastSource != null && mBuffSender == mLastAttacker)
            {
                if (XSGFormulaHelper.GetInstance().IsMissDebuff(mLastAttacker, this, mLastSource))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ImmuneState lists buff type numbers separated by commas, e.g. "101,103".
        /// </summary>
        private bool IsImmuneState(XSangoBuffProperties.XSangoBuffType type)
        {
            if (string.IsNullOrEmpty(mMirrorProp.ImmuneState))
            {
                return false;
            }
            string typeID = ((int)type).ToString();
            foreach (string state in mMirrorProp.ImmuneState.Split(','))
            {
                if (state.Trim() == typeID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The buffs that take control of a unit: stun, lock, freeze, sleep, blind, silence,
        /// charm, taunt, root, disarm and fear.
        /// </summary>
        private static bool IsControlBuff(XSangoBuffProperties.XSangoBuffType type)
        {
            switch (type)
            {
                case XSangoBuffProperties.XSangoBuffType.eVERTIGO:
                case XSangoBuffProperties.XSangoBuffType.eLOCK:
                case XSangoBuffProperties.XSangoBuffType.eFROZEN:
                case XSangoBuffProperties.XSangoBuffType.eSLEEP:
                case XSangoBuffProperties.XSangoBuffType.eNOSIGHT:
                case XSangoBuffProperties.XSangoBuffType.eNOMAGIC:
                case XSangoBuffProperties.XSangoBuffType.eNOCONTROL:
                case XSangoBuffProperties.XSangoBuffType.eSCOFF:
                case XSangoBuffProperties.XSangoBuffType.eNOMOVE:
                case XSangoBuffProperties.XSangoBuffType.eNOPOWER:
                case XSangoBuffProperties.XSangoBuffType.Fear:
                    return true;
            }
            return false;
        }

        public void RemoveBuff(int buffTemplateID)
        {
            mUnit.RemoveBuff(buffTemplateID);
        }

        /// <summary>
        /// Queues a buff template for removal on the next Update (used by emptied shields).
        /// </summary>
        public void AddToBuffRemoveList(int buffTemplateID)
        {
            if (!mBuffRemoveList.Contains(buffTemplateID))
            {
                mBuffRemoveList.Add(buffTemplateID);
            }
        }

        /// <summary>
        /// An ally came into view inside the scene: it gets this unit's halo buffs.
        /// </summary>
        public void OnHaloBuffBegin(XSangoUnit unit)
        {
            if (unit.Force != mUnit.Force || mHaloTargets.Contains(unit))
            {
                return;
            }
            mHaloTargets.Add(unit);
            foreach (BuffTemplate template in mHaloBuffs.Values)
            {
                AddHaloBuff(unit, template);
            }
        }

        /// <summary>
        /// A unit left view: an ally loses this unit's halo buffs.
        /// </summary>
        public void OnHaloBuffEnd(XSangoUnit unit)
        {
            if (!mHaloTargets.Remove(unit))
            {
                return;
            }
            foreach (BuffTemplate template in mHaloBuffs.Values)
            {
                unit.RemoveBuff(template.TemplateID);
            }
        }

        /// <summary>
        /// The ally's copy lasts until this unit takes it back.
        /// </summary>
        private void AddHaloBuff(XSangoUnit unit, BuffTemplate template)
        {
            if (!unit.IsActive)
            {
                return;
            }
            unit.AddBuff(template.Clone() as BuffTemplate, mUnit, true);
        }
        #endregion

        #region 属性
        /// <summary>
        /// The unit's next attack is a sure critical hit. The guard state clears the flag when the
        /// attack after that one starts.
        /// </summary>
        public void SetMustCritNextAction()
        {
            mMirrorProp.mustCritNextAction = true;
            mMirrorProp.needRemoveMustCritNextAction = 1;
        }

        /// <summary>
        /// Sets the rebirth wait and count; the engine revives the unit only while its
        /// RebirthTimeMS is above 0, so (0, 0) makes its next death final.
        /// </summary>
        public void SetRebirthTimes(int rebirthTimeMS, int rebirthTimes)
        {
            int changeTime = rebirthTimeMS - mMirrorProp.rebirthTimeMS;
            int changeTimes = rebirthTimes - mMirrorProp.rebirthTimes;
            mMirrorProp.rebirthTimeMS = rebirthTimeMS;
            mMirrorProp.rebirthTimes = rebirthTimes;
            mInfo.RebirthTimeMS = rebirthTimeMS;
            mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.RebirthTimeMS, changeTime);
            mUnit.SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty.RebirthTimes, changeTimes);
        }

        /// <summary>
        /// Sets the move speed rate (ten-thousandths, 10000 = normal) and the unit's move speed
        /// from it.
        /// </summary>
        public void ChangeMoveSpeedRate(int rate)
        {
            mMirrorProp.MoveSpeedRate = rate;
            mUnit.MoveSpeedSEC = mInfo.MoveSpeedSEC * rate / 10000.0f;
        }
        #endregion

        #region 场景监听
        /// <summary>
        /// Binds one of the unit's passive skills to a battle event; effectTimes -1 is unlimited.
        /// </summary>
        public XSGListenerAdapter AddSceneListener(XSGListenerAdapter.ListenerType type, int skillID, int effectTimes)
        {
            XSGListenerAdapter listener = new XSGListenerAdapter();
            listener.SetEffectTimes(effectTimes);
            listener.AddListener(mUnit.Parent, this, type, skillID);
            mSceneListeners.Add(listener);
            return listener;
        }

        /// <summary>
        /// Unbinds every listener the unit set up, when it leaves the scene.
        /// </summary>
        public void ClearSceneListener()
        {
            for (int i = 0; i < mSceneListeners.Count; ++i)
            {
                mSceneListeners[i].RemoveListener();
                mSceneListeners[i].Dispose();
            }
            mSceneListeners.Clear();
        }
        #endregion
    }
}
