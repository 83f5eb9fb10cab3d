// Stand-in for the closed engine's unit (CommonAI.Zone.Instance.InstanceUnit): hit points and
// mana, the state machine, skills, the hit and death path, buffs, stun, triggers, summons and
// movement. Every battle rule goes through TemplateManager.Formula.
using System;
using System.Collections.Generic;
using CommonLang;
using CommonAI.RTS;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance.Formula;

namespace CommonAI.Zone.Instance
{
    public class InstanceUnit : InstanceZoneObject
    {
        public delegate void DeadHandler(InstanceUnit unit, InstanceUnit attacker);
        public delegate void RebirthHandler(InstanceUnit unit);

        /// <summary>Raised once the unit is in the zone and has its first state.</summary>
        public event Action<InstanceUnit> OnActivated;
        /// <summary>Raised on the attacker after its attack hit target for hp (negative heals).</summary>
        public event Action<InstanceUnit, InstanceUnit, int, AttackSource> OnAttack;
        public event DeadHandler OnDead;
        public event RebirthHandler OnRebirth;
        /// <summary>Raised by InitSkills with the new base skill and skills.</summary>
        public event Action<InstanceUnit, SkillState, SkillState[]> OnSkillChanged;
        /// <summary>Raised with the old and the new state after each state change.</summary>
        public event Action<InstanceUnit, State, State> OnStateChanged;

        /// <summary>Current hit points; change them through hp, CurrentHP or set_current_hp.</summary>
        public int current_hp;
        /// <summary>Current mana; change it through mp.</summary>
        public int current_mp;

        private readonly UnitInfo mInfo;
        private SkillState mBaseSkill;
        private readonly List<SkillState> mSkills = new List<SkillState>();
        private readonly List<BuffState> mBuffs = new List<BuffState>();
        private bool mFieldChanged = false;

        public InstanceUnit(InstanceZone zone, UnitInfo info, string name, byte force, int level)
            : base(zone)
        {
            mInfo = info;
            Name = name;
            Force = force;
            this.level = level;
            max_hp = info.HealthPoint;
            current_hp = max_hp;
            max_mp = info.ManaPoint;
            current_mp = 0;
            MoveSpeedSEC = info.MoveSpeedSEC;
            BodyBlockSize = info.BodySize;
            RandomN = new Random(zone.RandomN.Next());
            Statistic = new UnitStatistic();
            buildSkills(info.BaseSkillID, info.Skills);
        }

        #region properties

        public UnitInfo Info
        {
            get { return mInfo; }
        }
        public UnitInfo info
        {
            get { return mInfo; }
        }
        public string Name { get; private set; }
        public int level { get; private set; }
        public float MoveSpeedSEC { get; set; }
        public Random RandomN { get; private set; }
        public UnitStatistic Statistic { get; private set; }
        /// <summary>
        /// The unit's hate system: the last one made for it.
        /// </summary>
        public HateSystem Hate { get; internal set; }
        public State CurrentState { get; private set; }
        public UnitActionStatus CurrentActionStatus { get; private set; }
        public bool IsDead { get; private set; }
        /// <summary>In the zone and alive.</summary>
        public bool IsActive
        {
            get { return IsInZone && !IsRemoving && !IsDead; }
        }
        /// <summary>In the zone, dead or alive.</summary>
        public bool IsAttackable
        {
            get { return IsInZone && !IsRemoving; }
        }
        public bool IsStun
        {
            get { return CurrentState is StateStun; }
        }
        public override bool Moveable
        {
            get { return true; }
        }
        /// <summary>
        /// Whether the map stops this unit; an open map stops nobody.
        /// </summary>
        public virtual bool IntersectMap
        {
            get { return true; }
        }

        public int max_hp { get; private set; }
        public int max_mp { get; private set; }

        public int hp
        {
            get { return current_hp; }
            set { set_current_hp(value); }
        }
        public int CurrentHP
        {
            get { return current_hp; }
            set { set_current_hp(value); }
        }
        public int MaxHP
        {
            get { return max_hp; }
            set { SetMaxHP(value, false); }
        }
        public int mp
        {
            get { return current_mp; }
            set { set_current_mp(value); }
        }
        public int CurrentMP
        {
            get { return current_mp; }
        }

        /// <summary>
        /// Sets the hit points, kept within 0..max_hp. A living unit left at 0 dies at its next
        /// update.
        /// </summary>
        public void set_current_hp(int value)
        {
            value = Math.Max(0, Math.Min(value, max_hp));
            if (value != current_hp)
            {
                current_hp = value;
                mFieldChanged = true;
            }
        }

        /// <summary>
        /// Sets the mana, kept within 0..max_mp.
        /// </summary>
        public void set_current_mp(int value)
        {
            value = Math.Max(0, Math.Min(value, max_mp));
            if (value != current_mp)
            {
                current_mp = value;
                mFieldChanged = true;
            }
        }

        /// <summary>
        /// Sets the most hit points; fill also fills them up. Current hit points stay within the
        /// new most.
        /// </summary>
        public void SetMaxHP(int value, bool fill)
        {
            max_hp = Math.Max(0, value);
            current_hp = fill ? max_hp : Math.Min(current_hp, max_hp);
            mFieldChanged = true;
        }

        public void SetMaxMP(int value, bool fill)
        {
            max_mp = Math.Max(0, value);
            current_mp = fill ? max_mp : Math.Min(current_mp, max_mp);
            mFieldChanged = true;
        }

        #endregion

        #region zone life

        internal override ObjectEvent makeAddEvent()
        {
            AddUnitEvent evt = new AddUnitEvent();
            evt.TemplateID = mInfo.TemplateID;
            evt.Name = Name;
            evt.Force = Force;
            evt.Level = level;
            evt.IsPlayer = mInfo.UType == UnitInfo.UnitType.TYPE_PLAYER;
            evt.X = X;
            evt.Y = Y;
            evt.Direction = Direction;
            evt.CurrentHP = current_hp;
            evt.MaxHP = max_hp;
            return evt;
        }

        internal override void doActivated()
        {
            if (CurrentState == null)
            {
                changeStateForce(new StateIdle(this));
            }
            if (OnActivated != null)
            {
                OnActivated(this);
            }
        }

        /// <summary>
        /// The engine's part of a tick: death at 0 hit points, buffs, then the current state.
        /// Nothing of it runs while the unit is paused.
        /// </summary>
        protected override void onUpdate()
        {
            if (Parent == null)
            {
                return;
            }
            if (!IsPaused)
            {
                if (!IsDead && current_hp <= 0)
                {
                    doDead(null);
                }
                if (!IsDead)
                {
                    updateBuffs(Parent.UpdateIntervalMS);
                }
                if (CurrentState != null)
                {
                    CurrentState.doUpdate();
                }
            }
            flushFieldChanged();
        }

        private void flushFieldChanged()
        {
            if (mFieldChanged && Parent != null && IsInZone)
            {
                mFieldChanged = false;
                UnitFieldChangedEvent evt = new UnitFieldChangedEvent();
                evt.CurrentHP = current_hp;
                evt.MaxHP = max_hp;
                evt.CurrentMP = current_mp;
                evt.MaxMP = max_mp;
                queueEvent(evt);
            }
        }

        /// <summary>
        /// Queues an event of this unit for the zone's listener.
        /// </summary>
        public void queueEvent(ObjectEvent evt)
        {
            if (Parent != null)
            {
                Parent.queueObjectEvent(this, evt);
            }
        }

        #endregion

        #region states

        /// <summary>
        /// Changes to newState if the current state lets it (its onBlock returns true).
        /// </summary>
        public void changeState(State newState)
        {
            if (CurrentState != null && !CurrentState.onBlock(newState))
            {
                return;
            }
            changeStateForce(newState);
        }

        /// <summary>
        /// Changes state without asking the current one: the old state stops (its OnStop is
        /// raised), the new one is set and initialised, the change is reported through
        /// onStateChanged and OnStateChanged, and the new state starts if it is still current.
        /// </summary>
        internal void changeStateForce(State newState)
        {
            State old = CurrentState;
            if (old != null)
            {
                old.doStop();
            }
            CurrentState = newState;
            if (newState == null)
            {
                return;
            }
            newState.doInit();
            onStateChanged(old, newState);
            if (OnStateChanged != null)
            {
                OnStateChanged(this, old, newState);
            }
            if (CurrentState == newState)
            {
                newState.doStart();
            }
        }

        protected virtual void onStateChanged(State old_state, State new_state)
        {
        }

        public void SendIdle()
        {
            CurrentActionStatus = UnitActionStatus.ACTION_STATUS_IDLE;
        }

        public void SendMove()
        {
            CurrentActionStatus = UnitActionStatus.ACTION_STATUS_MOVE;
        }

        /// <summary>
        /// A state of the unit's state machine.
        /// </summary>
        public abstract class State
        {
            private bool mStopped = false;

            public State(InstanceUnit unit)
            {
                Owner = unit;
            }

            public InstanceUnit Owner { get; private set; }

            public InstanceZone zone
            {
                get { return Owner.Parent; }
            }

            /// <summary>
            /// Raised when the state stops, with its unit and itself.
            /// </summary>
            public event Action<InstanceUnit, State> OnStop;

            /// <summary>
            /// Whether this state lets the unit change to new_state.
            /// </summary>
            public virtual bool onBlock(State new_state)
            {
                return true;
            }

            protected virtual void onInit()
            {
            }

            protected virtual void onStart()
            {
            }

            protected virtual void onUpdate()
            {
            }

            protected virtual void onStop()
            {
            }

            internal void doInit()
            {
                onInit();
            }

            internal void doStart()
            {
                onStart();
            }

            internal void doUpdate()
            {
                onUpdate();
            }

            internal void doStop()
            {
                if (mStopped)
                {
                    return;
                }
                mStopped = true;
                onStop();
                if (OnStop != null)
                {
                    OnStop(Owner, this);
                }
            }
        }

        /// <summary>
        /// Doing nothing.
        /// </summary>
        public class StateIdle : State
        {
            public StateIdle(InstanceUnit unit)
                : base(unit)
            {
            }

            protected override void onStart()
            {
                Owner.SendIdle();
            }
        }

        /// <summary>
        /// Dead. A unit with a rebirth time comes back after it; any other unit leaves the zone
        /// after its DeadKeepTimeMS. Only the engine changes a unit out of this state.
        /// </summary>
        public class StateDead : State
        {
            private int mPassTimeMS = 0;

            public StateDead(InstanceUnit unit)
                : base(unit)
            {
            }

            public override bool onBlock(State new_state)
            {
                return false;
            }

            protected override void onStart()
            {
                Owner.SendIdle();
            }

            protected override void onUpdate()
            {
                mPassTimeMS += zone.UpdateIntervalMS;
                if (Owner.Info.RebirthTimeMS > 0)
                {
                    if (mPassTimeMS >= Owner.Info.RebirthTimeMS)
                    {
                        Owner.doRebirth();
                    }
                }
                else if (mPassTimeMS >= Owner.Info.DeadKeepTimeMS)
                {
                    zone.RemoveObject(Owner);
                }
            }
        }

        /// <summary>
        /// Stunned: the unit stands until ClearStun or until its last stunning buff ends.
        /// </summary>
        public class StateStun : State
        {
            public StateStun(InstanceUnit unit)
                : base(unit)
            {
            }

            public override bool onBlock(State new_state)
            {
                return new_state is StateDead || new_state is StateStun;
            }

            protected override void onStart()
            {
                Owner.SendIdle();
            }
        }

        /// <summary>
        /// Hit reaction for a time; with a speed the unit is pushed away from its attacker.
        /// </summary>
        public class StateDamage : State
        {
            private readonly int mTimeMS;
            private readonly float mSpeedSEC;
            private readonly float mAngle;
            private int mPassTimeMS = 0;

            public StateDamage(InstanceUnit unit, int timeMS, float moveSpeedSEC, float angle)
                : base(unit)
            {
                mTimeMS = timeMS;
                mSpeedSEC = moveSpeedSEC;
                mAngle = angle;
            }

            /// <summary>
            /// Whether the unit is being pushed right now.
            /// </summary>
            public bool IsInMoveSpeed
            {
                get { return mSpeedSEC > 0 && mPassTimeMS < mTimeMS; }
            }

            protected override void onUpdate()
            {
                if (IsInMoveSpeed)
                {
                    Owner.moveImpactInner(mAngle, MoveHelper.GetDistance(zone.UpdateIntervalMS, mSpeedSEC), 0);
                }
                mPassTimeMS += zone.UpdateIntervalMS;
                if (mPassTimeMS >= mTimeMS)
                {
                    Owner.changeState(new StateIdle(Owner));
                }
            }
        }

        #endregion

        #region skills

        /// <summary>
        /// A skill the unit has.
        /// </summary>
        public class SkillState
        {
            public SkillState(LaunchSkill launchSkill, SkillTemplate data)
            {
                LaunchSkill = launchSkill;
                Data = data;
            }

            public LaunchSkill LaunchSkill { get; private set; }
            public SkillTemplate Data { get; private set; }
        }

        /// <summary>
        /// Where a skill is aimed.
        /// </summary>
        public class LaunchSkillParam
        {
            public LaunchSkillParam(int targetUnitID, Vector2 spellTargetPos, bool isAutoFocusNearTarget, int actionIndex)
            {
                TargetUnitID = targetUnitID;
                SpellTargetPos = spellTargetPos;
                IsAutoFocusNearTarget = isAutoFocusNearTarget;
                ActionIndex = actionIndex;
            }

            public int TargetUnitID { get; private set; }
            public Vector2 SpellTargetPos { get; private set; }
            public bool IsAutoFocusNearTarget { get; private set; }
            public int ActionIndex { get; private set; }
        }

        /// <summary>
        /// Casting a skill (see SkillTemplate). Only death, stun or block(next) cut it off;
        /// block(next) hands over to next at once (idle when null).
        /// </summary>
        public class StateSkill : State
        {
            private int mPassTimeMS = 0;
            private bool mAttacked = false;
            private bool mDone = false;

            public StateSkill(InstanceUnit unit, SkillState skill, LaunchSkillParam param)
                : base(unit)
            {
                Skill = skill;
                Param = param;
            }

            public SkillState Skill { get; private set; }
            public SkillTemplate SkillData
            {
                get { return Skill.Data; }
            }
            public LaunchSkillParam Param { get; private set; }
            public bool IsDone
            {
                get { return mDone; }
            }

            public override bool onBlock(State new_state)
            {
                return mDone || new_state is StateDead || new_state is StateStun;
            }

            /// <summary>
            /// Ends the cast at once: an attack not yet made is not made, and the unit changes
            /// to next (idle when null) as when the skill finishes.
            /// </summary>
            public void block(State next)
            {
                if (mDone)
                {
                    return;
                }
                mDone = true;
                Owner.changeState(next != null ? next : new StateIdle(Owner));
            }

            protected override void onStart()
            {
                InstanceUnit target = zone.getUnit(Param.TargetUnitID);
                if (target != null && target != Owner)
                {
                    Owner.faceTo(target.X, target.Y);
                }
                else if (Param.SpellTargetPos != null)
                {
                    Owner.faceTo(Param.SpellTargetPos.X, Param.SpellTargetPos.Y);
                }
                Owner.SendIdle();
            }

            protected override void onUpdate()
            {
                if (mDone)
                {
                    return;
                }
                mPassTimeMS += zone.UpdateIntervalMS;
                if (!mAttacked && mPassTimeMS >= SkillData.AttackTimeMS)
                {
                    mAttacked = true;
                    doAttack();
                }
                if (mPassTimeMS >= SkillData.ActionTimeMS && Owner.CurrentState == this)
                {
                    mDone = true;
                    Owner.changeState(new StateIdle(Owner));
                }
            }

            private void doAttack()
            {
                SkillTemplate data = SkillData;
                InstanceUnit target = zone.getUnit(Param.TargetUnitID);
                if (data.ExpectTarget == SkillTemplate.CastTarget.SELF || data.ExpectTarget == SkillTemplate.CastTarget.LAUNCHER)
                {
                    target = Owner;
                }
                if (data.Attack != null && target != null && zone.IsAttackable(Owner, target, data.ExpectTarget))
                {
                    AttackSource source = new AttackSource();
                    source.FromSkill = data;
                    source.Attack = data.Attack;
                    target.doHitAttack(Owner, source);
                }
                if (data.SpellID > 0 && Owner.IsActive)
                {
                    LaunchSpell ls = new LaunchSpell();
                    ls.SpellID = data.SpellID;
                    zone.unitLaunchSpell(Owner, ls, Owner.X, Owner.Y, Param.TargetUnitID, Param.SpellTargetPos);
                }
                if (data.Summon != null && Owner.IsActive)
                {
                    Owner.summonUnit(data.Summon);
                }
            }
        }

        private void buildSkills(LaunchSkill baseSkill, List<LaunchSkill> skills)
        {
            mBaseSkill = null;
            mSkills.Clear();
            if (baseSkill != null)
            {
                SkillTemplate data = Templates.getSkill(baseSkill.SkillID);
                if (data != null)
                {
                    mBaseSkill = new SkillState(baseSkill, data);
                }
            }
            if (skills != null)
            {
                foreach (LaunchSkill ls in skills)
                {
                    SkillTemplate data = ls == null ? null : Templates.getSkill(ls.SkillID);
                    if (data != null)
                    {
                        mSkills.Add(new SkillState(ls, data));
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the unit's skills and raises OnSkillChanged.
        /// </summary>
        public void InitSkills(LaunchSkill baseSkill, List<LaunchSkill> skills)
        {
            buildSkills(baseSkill, skills);
            if (OnSkillChanged != null)
            {
                OnSkillChanged(this, mBaseSkill, mSkills.ToArray());
            }
        }

        private SkillState getSkillState(int skillID)
        {
            if (mBaseSkill != null && mBaseSkill.Data.ID == skillID)
            {
                return mBaseSkill;
            }
            foreach (SkillState s in mSkills)
            {
                if (s.Data.ID == skillID)
                {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// One of the unit's own skills, or null.
        /// </summary>
        public SkillTemplate getSkill(int skillID)
        {
            SkillState s = getSkillState(skillID);
            return s == null ? null : s.Data;
        }

        /// <summary>
        /// Starts one of the unit's skills: it must be alive and not stunned, the formula's
        /// TryLaunchSkill must agree, and the current state must let StateSkill in. Returns the
        /// new skill state, or null.
        /// </summary>
        public StateSkill launchSkill(int skillID, LaunchSkillParam param)
        {
            SkillState skill = getSkillState(skillID);
            if (skill == null || !IsActive || IsStun)
            {
                return null;
            }
            if (!TemplateManager.Formula.TryLaunchSkill(this, skill))
            {
                return null;
            }
            StateSkill state = new StateSkill(this, skill, param);
            changeState(state);
            return CurrentState == state ? state : null;
        }

        #endregion

        #region hit and death

        /// <summary>
        /// attacker's attack reaches this unit: IFormula.OnHit gives the hit points it takes
        /// (negative heals), which are applied with statistics and hate, OnAttack is raised on the
        /// attacker, the attack's hit reaction starts, and the unit dies at 0.
        /// </summary>
        internal void doHitAttack(InstanceUnit attacker, AttackSource source)
        {
            if (!IsActive)
            {
                return;
            }
            int hp = TemplateManager.Formula.OnHit(attacker, source, this);
            if (!IsActive)
            {
                return;
            }
            if (hp > 0)
            {
                Statistic.SelfDamage += hp;
                if (attacker != null)
                {
                    attacker.Statistic.MonsterDamage += hp;
                }
                if (Hate != null)
                {
                    Hate.OwnerHitted(attacker, source, hp);
                }
            }
            else if (hp < 0)
            {
                Statistic.MonsterHealingPerSecond += -hp;
                if (attacker != null)
                {
                    attacker.Statistic.SelfHealingPerSecond += -hp;
                }
            }
            set_current_hp(current_hp - hp);
            if (attacker != null)
            {
                attacker.raiseAttack(this, hp, source);
            }
            if (current_hp <= 0)
            {
                if (!IsDead)
                {
                    doDead(attacker);
                }
                return;
            }
            if (hp > 0 && source.Attack != null && source.Attack.DamageTimeMS > 0)
            {
                float angle = attacker != null ? MathVector.getDegree(X - attacker.X, Y - attacker.Y) : Direction;
                changeState(new StateDamage(this, source.Attack.DamageTimeMS, source.Attack.HitMoveSpeedSEC, angle));
            }
        }

        private void raiseAttack(InstanceUnit target, int hp, AttackSource source)
        {
            if (OnAttack != null)
            {
                OnAttack(this, target, hp, source);
            }
        }

        /// <summary>
        /// Takes hp hit points (negative heals) without the formula, counting them as damage from
        /// attacker; the unit dies at 0.
        /// </summary>
        public void ReduceHP(int hp, InstanceUnit attacker)
        {
            if (IsDead)
            {
                return;
            }
            if (hp > 0)
            {
                Statistic.SelfDamage += hp;
                if (attacker != null && attacker != this)
                {
                    attacker.Statistic.MonsterDamage += hp;
                }
            }
            set_current_hp(current_hp - hp);
            if (current_hp <= 0)
            {
                doDead(attacker);
            }
        }

        /// <summary>
        /// Kills the unit at once.
        /// </summary>
        public void kill(InstanceUnit attacker)
        {
            if (IsDead || !IsInZone)
            {
                return;
            }
            set_current_hp(0);
            doDead(attacker);
        }

        /// <summary>
        /// Death: IFormula.OnUnitDead, StateDead, UnitDeadEvent, OnDead, the zone's OnUnitDead,
        /// and the buffs end.
        /// </summary>
        private void doDead(InstanceUnit attacker)
        {
            if (IsDead)
            {
                return;
            }
            TemplateManager.Formula.OnUnitDead(this, attacker);
            IsDead = true;
            current_hp = 0;
            mFieldChanged = true;
            if (attacker != null && attacker != this)
            {
                attacker.Statistic.KillUnitCount++;
            }
            changeStateForce(new StateDead(this));
            UnitDeadEvent evt = new UnitDeadEvent();
            evt.AttackerID = attacker != null ? attacker.ID : 0;
            queueEvent(evt);
            if (OnDead != null)
            {
                OnDead(this, attacker);
            }
            if (Parent != null)
            {
                Parent.raiseUnitDead(this, attacker);
            }
            clearBuffs();
        }

        /// <summary>
        /// Back to life with full hit points, idle.
        /// </summary>
        internal void doRebirth()
        {
            if (!IsDead)
            {
                return;
            }
            IsDead = false;
            current_hp = max_hp;
            mFieldChanged = true;
            UnitRebirthEvent evt = new UnitRebirthEvent();
            evt.X = X;
            evt.Y = Y;
            evt.CurrentHP = current_hp;
            queueEvent(evt);
            changeStateForce(new StateIdle(this));
            if (OnRebirth != null)
            {
                OnRebirth(this);
            }
        }

        #endregion

        #region buffs and stun

        /// <summary>
        /// A buff on the unit.
        /// </summary>
        public class BuffState
        {
            public BuffState(InstanceUnit owner, BuffTemplate data, InstanceUnit sender, bool isLiveForever)
            {
                Owner = owner;
                Data = data;
                Sender = sender;
                IsLiveForever = isLiveForever;
            }

            public InstanceUnit Owner { get; private set; }
            public BuffTemplate Data { get; private set; }
            public InstanceUnit Sender { get; private set; }
            public bool IsLiveForever { get; private set; }
            public int PassTimeMS { get; internal set; }
            internal int HitPassTimeMS { get; set; }
            public int LifeTimeMS
            {
                get { return Data.LifeTimeMS; }
            }
            public bool IsEnd { get; internal set; }
        }

        /// <summary>
        /// Adds a buff from sender if IFormula.TryAddBuff agrees (it may swap the template). A
        /// buff replaces an earlier one of the same template unless its IsOverlay is set. Then
        /// IFormula.OnBuffBegin runs, and a MakeStun buff stuns the unit.
        /// </summary>
        public bool addBuff(BuffTemplate buff, InstanceUnit sender, bool isLiveForever)
        {
            if (buff == null || !IsActive)
            {
                return false;
            }
            if (!TemplateManager.Formula.TryAddBuff(this, sender, ref buff) || buff == null)
            {
                return false;
            }
            if (!buff.IsOverlay)
            {
                foreach (BuffState old in mBuffs.ToArray())
                {
                    if (old.Data.TemplateID == buff.TemplateID)
                    {
                        endBuff(old);
                    }
                }
            }
            BuffState state = new BuffState(this, buff, sender, isLiveForever);
            mBuffs.Add(state);
            TemplateManager.Formula.OnBuffBegin(this, state, sender);
            if (buff.MakeStun && !state.IsEnd && !IsDead)
            {
                changeState(new StateStun(this));
            }
            return true;
        }

        /// <summary>
        /// Ends every buff of the template.
        /// </summary>
        public void removeBuff(int templateID)
        {
            foreach (BuffState b in mBuffs.ToArray())
            {
                if (b.Data.TemplateID == templateID)
                {
                    endBuff(b);
                }
            }
        }

        /// <summary>
        /// Ends every buff.
        /// </summary>
        public void clearBuffs()
        {
            foreach (BuffState b in mBuffs.ToArray())
            {
                endBuff(b);
            }
        }

        private void endBuff(BuffState b)
        {
            if (b.IsEnd)
            {
                return;
            }
            b.IsEnd = true;
            mBuffs.Remove(b);
            TemplateManager.Formula.OnBuffEnd(this, b);
            if (b.Data.MakeStun && !mBuffs.Exists(x => x.Data.MakeStun))
            {
                ClearStun();
            }
        }

        /// <summary>
        /// Each tick: IFormula.OnBuffUpdate with the tick's interval, the buff's hits when their
        /// interval comes round, then expired buffs end.
        /// </summary>
        private void updateBuffs(int intervalMS)
        {
            if (mBuffs.Count == 0)
            {
                return;
            }
            foreach (BuffState b in mBuffs.ToArray())
            {
                if (b.IsEnd || IsDead)
                {
                    continue;
                }
                b.PassTimeMS += intervalMS;
                TemplateManager.Formula.OnBuffUpdate(this, b, intervalMS);
                if (b.Data.HitIntervalMS > 0)
                {
                    b.HitPassTimeMS += intervalMS;
                    while (b.HitPassTimeMS >= b.Data.HitIntervalMS && !b.IsEnd && IsActive)
                    {
                        b.HitPassTimeMS -= b.Data.HitIntervalMS;
                        AttackSource source = new AttackSource();
                        source.FromBuff = b.Data;
                        source.Attack = b.Data.HitAttack;
                        doHitAttack(b.Sender != null ? b.Sender : this, source);
                    }
                }
                if (!b.IsLiveForever && b.PassTimeMS >= b.LifeTimeMS)
                {
                    endBuff(b);
                }
            }
        }

        /// <summary>
        /// Ends a stun: a stunned unit goes idle.
        /// </summary>
        public void ClearStun()
        {
            if (CurrentState is StateStun)
            {
                changeStateForce(new StateIdle(this));
            }
        }

        #endregion

        #region triggers

        /// <summary>
        /// A trigger added to the unit.
        /// </summary>
        public class TriggerState
        {
            public TriggerState(InstanceUnit owner, UnitTriggerTemplate data)
            {
                Owner = owner;
                Data = data;
            }

            public InstanceUnit Owner { get; private set; }
            public UnitTriggerTemplate Data { get; private set; }
        }

        /// <summary>
        /// Adds a copy of the trigger template templateID.
        /// </summary>
        public bool addTrigger(int templateID)
        {
            UnitTriggerTemplate trigger = Templates.getUnitTrigger(templateID);
            if (trigger == null)
            {
                return false;
            }
            return addTrigger(trigger.Clone() as UnitTriggerTemplate);
        }

        /// <summary>
        /// Adds a trigger; it starts at once, on the unit itself, through IFormula.OnTriggerStart.
        /// </summary>
        public bool addTrigger(UnitTriggerTemplate trigger)
        {
            if (trigger == null || !IsActive)
            {
                return false;
            }
            TemplateManager.Formula.OnTriggerStart(this, new TriggerState(this, trigger), this);
            return true;
        }

        #endregion

        #region summons

        /// <summary>
        /// Summons summon.Count units beside this one, of its force and level. Each goes through
        /// IFormula.TrySummonUnit first, which may refuse it or change its template and name.
        /// </summary>
        public List<InstanceUnit> summonUnit(SummonUnit summon)
        {
            List<InstanceUnit> ret = new List<InstanceUnit>();
            UnitInfo template = Templates.getUnit(summon.UnitTemplateID);
            if (template == null || Parent == null)
            {
                return ret;
            }
            for (int i = 0; i < summon.Count; i++)
            {
                UnitInfo info = template.Clone() as UnitInfo;
                if (summon.LifeTimeMS > 0)
                {
                    info.LifeTimeMS = summon.LifeTimeMS;
                }
                string name = summon.Name;
                if (!TemplateManager.Formula.TrySummonUnit(this, summon, ref info, ref name) || info == null)
                {
                    continue;
                }
                float angle = Direction + (float)(Math.PI * 2 * i / Math.Max(1, summon.Count));
                float dist = BodyBlockSize + info.BodySize;
                InstanceUnit u = Parent.AddUnit(info, name, Force, level, X + (float)Math.Cos(angle) * dist, Y + (float)Math.Sin(angle) * dist, Direction);
                if (u != null)
                {
                    ret.Add(u);
                }
            }
            return ret;
        }

        #endregion

        #region movement

        private InstanceZoneObject mLastTouched;

        public void faceTo(float x, float y)
        {
            if (x != X || y != Y)
            {
                Direction = MathVector.getDegree(x - X, y - Y);
            }
        }

        /// <summary>
        /// Moves distance along angle; returns true when something stopped the move. Here the
        /// unit moves unless another colliding object overlaps it afterwards, in which case it
        /// stays where it was.
        /// </summary>
        protected virtual bool moveImpactInner(float angle, float distance, int depth)
        {
            float oldX = X;
            float oldY = Y;
            setPos(X + (float)Math.Cos(angle) * distance, Y + (float)Math.Sin(angle) * distance, false);
            if (Templates.CFG.OBJECT_NONE_TOUCH || !IntersectObj)
            {
                return false;
            }
            foreach (InstanceZoneObject o in Parent.getNearObjects(X, Y, BodyBlockSize))
            {
                if (o != this && o.IntersectObj && Parent.intersectObject2(this, o)
                    && CMath.getDistance(oldX, oldY, o.X, o.Y) >= CMath.getDistance(X, Y, o.X, o.Y))
                {
                    mLastTouched = o;
                    setPos(oldX, oldY, false);
                    return true;
                }
            }
            return false;
        }

        private bool stepInner(float angle, float distance)
        {
            mLastTouched = null;
            return moveImpactInner(angle, distance, 0);
        }

        /// <summary>
        /// Walks one tick along angle, sidestepping up to a right angle round what is in the way.
        /// </summary>
        public MoveBlockResult moveBypass(float angle, float speedSEC, int intervalMS)
        {
            return bypass(angle, MoveHelper.GetDistance(intervalMS, speedSEC), false);
        }

        /// <summary>
        /// Walks one tick toward (x, y), sidestepping round what is in the way.
        /// </summary>
        public MoveBlockResult moveBypassTo(float x, float y, float speedSEC, int intervalMS)
        {
            float step = MoveHelper.GetDistance(intervalMS, speedSEC);
            float dist = MathVector.getDistance(X, Y, x, y);
            MoveBlockResult ret = bypass(MathVector.getDegree(x - X, y - Y), Math.Min(step, dist), step >= dist);
            if ((ret.result & MoveBlockResult.RESULT_ARRIVED) != 0)
            {
                setPos(x, y, false);
            }
            return ret;
        }

        private MoveBlockResult bypass(float angle, float distance, bool arriving)
        {
            MoveBlockResult ret = default(MoveBlockResult);
            float[] turns = { 0, (float)Math.PI / 4, -(float)Math.PI / 4, (float)Math.PI / 2, -(float)Math.PI / 2 };
            InstanceZoneObject touched = null;
            for (int i = 0; i < turns.Length; i++)
            {
                if (!stepInner(angle + turns[i], distance))
                {
                    if (i != 0)
                    {
                        ret.obj = touched;
                    }
                    else if (arriving)
                    {
                        ret.result |= MoveBlockResult.RESULT_ARRIVED;
                    }
                    return ret;
                }
                if (touched == null)
                {
                    touched = mLastTouched;
                }
            }
            ret.result |= MoveBlockResult.RESULT_BLOCK_OBJ;
            ret.obj = touched;
            return ret;
        }

        /// <summary>
        /// Walks one tick straight toward (x, y) and stops at what is in the way. Arriving puts
        /// the unit exactly on (x, y).
        /// </summary>
        public MoveBlockResult moveBlockTo(float x, float y, float speedSEC, int intervalMS)
        {
            MoveBlockResult ret = default(MoveBlockResult);
            float step = MoveHelper.GetDistance(intervalMS, speedSEC);
            float dist = MathVector.getDistance(X, Y, x, y);
            if (dist <= 0)
            {
                ret.result |= MoveBlockResult.RESULT_ARRIVED;
                return ret;
            }
            if (stepInner(MathVector.getDegree(x - X, y - Y), Math.Min(step, dist)))
            {
                ret.result |= MoveBlockResult.RESULT_BLOCK_OBJ;
                ret.obj = mLastTouched;
            }
            else if (step >= dist)
            {
                setPos(x, y, false);
                ret.result |= MoveBlockResult.RESULT_ARRIVED;
            }
            return ret;
        }

        /// <summary>
        /// Walks one tick straight toward (x, y), pushing; true when it arrived or was stopped.
        /// </summary>
        public bool moveImpactTo(float x, float y, float speedSEC, int intervalMS)
        {
            float step = MoveHelper.GetDistance(intervalMS, speedSEC);
            float dist = MathVector.getDistance(X, Y, x, y);
            if (dist <= 0)
            {
                return true;
            }
            if (stepInner(MathVector.getDegree(x - X, y - Y), Math.Min(step, dist)))
            {
                return true;
            }
            if (step >= dist)
            {
                setPos(x, y, false);
                return true;
            }
            return false;
        }

        #endregion
    }
}
