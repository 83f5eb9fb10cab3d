/*
 * Runs one fighter of a two-sided lane battle: force 0 starts on the left and faces right, and any
 * other force mirrors it. Behaviour comes from nested State classes (guard, formation, go-next,
 * retreat, wait, story entry, sure-kill, game over), which are switched through BlockSkillState or
 * guard() and re-routed from onStateChanged whenever the base falls back to idle. Each unpaused
 * onUpdate counts down bullet time, ticks the time and frame task queues, runs OnXSangoUnitUpdate
 * and cancels skills whose target is gone. After that the base update runs, and batched property
 * changes are sent as validation events. InitSkillSystem sorts skills into passive, normal, small
 * and big lists and builds launchSkillQueue, which StateGuard cycles through currentSkill, with
 * big skills taking over when MP is full. SetVirtual must supply the virtual unit before the first
 * update, because the one-time setup and most checks read mVirtual without a null test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommonLang;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.RTS;
using CommonAI.Zone.Instance;
using XSangoCommon.Plugin;
using XSangoCommon.Lua;

namespace XSangoCommon.Zone
{
    /// <summary>
    /// Implements the view trigger listener, so the round trigger made in the constructor reports
    /// units entering or leaving the guard range through onObjectEnterView and onObjectLeaveView,
    /// and asks select which objects count.
    /// </summary>
    public class XSangoUnit : InstanceUnit, ViewTrigger.ViewTriggerListener
    {
        #region 变量定义

        /// <summary>
        /// Facing angles in radians: 0 points along +X, toward the right edge, and is the forward
        /// direction of force 0.
        /// </summary>
        public const float DIRECTION_L2R = 0;
        /// <summary>
        /// PI points along -X; it is the forward direction of every force other than 0 and the
        /// retreat direction of force 0.
        /// </summary>
        public const float DIRECTION_R2L = (float)(Math.PI);
        /// <summary>
        /// Static, so one value is shared by all units; UseAutoGuard sets it, and onUnitActivated
        /// reads it to decide whether a unit activated during battle goes straight into guard.
        /// </summary>
        private static bool mAutoGuard = true;

        /// <summary>
        /// Attack cooldown ticked only by StateGuard; when it elapses the guard state latches its
        /// action flag. It is reset by ChangeToGuardState and on returning to guard after damage,
        /// and ChangeLaunchSkillInterval replaces it.
        /// </summary>
        private TimeInterval<int> attackInterval = null;
        /// <summary>
        /// Set in the constructor from a positive LifeTimeMS; summons expire through
        /// summonInterval, die on entering StateGotoNext and cannot rebirth.
        /// </summary>
        public bool isSummon = false;
        //元素类型
        public bool isElement = false;
        #region 友方逻辑

        #region 状态

        /// <summary>
        /// Created only for summons; OnXSangoUnitUpdate ticks it by the zone interval and kills the
        /// unit when it elapses.
        /// </summary>
        private TimeInterval<int> summonInterval = null;
        /// <summary>
        /// Round view trigger sized by the unit's GuardRange; it is fed the unit position every
        /// update by OnXSangoUnitUpdate.
        /// </summary>
        protected readonly ViewTrigger mViewTrigger = null;
        /// <summary>
        /// Created by the template factory; holds the ally and enemy lists filled from the view
        /// trigger and supplies hated and closest targets.
        /// </summary>
        public readonly XSangoHateSystem mHateSystem = null;
        /// <summary>
        /// Cast from info.Properties; the constructor and the skill setup dereference it, so units
        /// are expected to carry XSangoUnitProperties.
        /// </summary>
        public readonly XSangoUnitProperties xSangoProp = null;

        /// <summary>
        /// Skill the guard state will use next; null makes StateGuard pull the next queued skill on
        /// its following tick.
        /// </summary>
        public SkillTemplate currentSkill = null;
        /// <summary>
        /// Skill pushed aside when a big skill, a forced normal skill or an external LaunchSkill
        /// takes over; getNextQueueSkill without isQueue restores it once and then clears it.
        /// </summary>
        private SkillTemplate edgeOutSkill = null;
        public bool isAwaken = false;
        /// <summary>
        /// Cache for DesName, built on first read from force, template name and ID.
        /// </summary>
        private string desName;
        /// <summary>
        /// Invoked with every unit the view trigger pushes into the wait list.
        /// </summary>
        public Action<XSangoUnit> OnRescueEnter = null;
        /// <summary>
        /// Target of the latest skill launch, read by DetectSkillCancel to end self-cancelling
        /// skills once that unit is gone or dead.
        /// </summary>
        private int targetUnitID = 0;
        /// <summary>
        /// Remaining fear time in ms; positive means feared, FearMove counts it down and StopFear
        /// zeroes it.
        /// </summary>
        private int fearMSTime = 0;
        /// <summary>
        /// 技能表
        /// </summary>
        public Queue<int> launchSkillQueue = null;
        /// <summary>
        /// Skill IDs usable by this unit, rebuilt by InitSkillSystem; ResetSkillQueue only enqueues
        /// IDs found here, and the public LaunchSkill accepts only these.
        /// </summary>
        public List<int> launchSkillActive = null;
        /// <summary>
        /// Maps an ElementJoinType name to the active skill of that type; filled only for element
        /// units, and the first skill of a type wins.
        /// </summary>
        public Dictionary<string, int> elementSkillDic = new Dictionary<string, int>();
        /// <summary>
        /// Refers to the list produced by the constructor's InitSkillSystem. Later calls assign a
        /// fresh list to launchSkillActive, so this keeps the original set, which avatar mode
        /// checks bear skills against.
        /// </summary>
        public List<int> launchSkillActiveInit = null;

        /// <summary>
        /// Each of these four lists is cleared at the start of InitSkillSystem and filled by
        /// PushSkillIntoSkillList by skill type, without duplicates; big and normal lists drive
        /// random picks and type checks.
        /// </summary>
        private List<int> passiveSkillList = new List<int>();
        private List<int> normalSkillList = new List<int>();
        private List<int> smallSkillList = new List<int>();
        private List<int> bigSkillList = new List<int>();


        #endregion

        #region 战斗临时移速参数
        /// <summary>
        /// Added to MoveSpeedSEC while in StateFormate and the story entry walk-in; may be negative
        /// to slow the unit.
        /// </summary>
        public float speedFormateOffset = 0f;
        /// <summary>
        /// Added to MoveSpeedSEC while in StateGotoNext.
        /// </summary>
        public float speedGotoNextOffset = 0f;
        /// <summary>
        /// Added to MoveSpeedSEC while retreating in StateBackEscape.
        /// </summary>
        public float speedBackEscapeOffset = 0f;
        /// <summary>
        /// Latched by isInside once the unit crosses its side's inner edge; it is not cleared here,
        /// so later checks stay true even if the unit is pushed back out.
        /// </summary>
        protected bool mHasEnterScene = false;
        #endregion

        /// <summary>
        /// False until the first OnXSangoUnitUpdate, which runs the one-time setup and then sets
        /// it.
        /// </summary>
        protected bool isInit = false;
        /// <summary>
        /// Latched by DetectIntoNext when the unit passes the right outer edge, so the into-next
        /// event is queued only once.
        /// </summary>
        private bool IsIntoNext = false;

        #endregion

        #region 脚本功能
        /// <summary>
        /// Virtual unit holding buffs, mirror properties and halo logic; assigned only through
        /// SetVirtual.
        /// </summary>
        private XSangoVirtualUnit mVirtual = null;

        public XSGLuaSkillData mXSGLuaSkillData = null;
        /// <summary>
        /// Lazily filled by the XSGScene property from the zone factory.
        /// </summary>
        protected XSangoScene xSanguoScene = null;
        // 回调ID
        private int mAttackCallID = -1;
        #endregion

        /// <summary>
        /// Units reported by the view trigger that are not yet inside the scene; UpdateWaitList
        /// starts their halo buffs once they are.
        /// </summary>
        protected List<XSangoUnit> mWaitList = new List<XSangoUnit>();
        /// <summary>
        /// Summons registered by their summoner's constructor through AddToSummonList;
        /// KillAllSummonUnit empties it.
        /// </summary>
        private List<XSangoUnit> mSummonList = new List<XSangoUnit>();
        /// <summary>
        /// Frame-count task queue used by delayed passive deactivation and delayed buff removal;
        /// ticked once per unpaused update.
        /// </summary>
        private FrameTaskQueue frameTaskQueue = new FrameTaskQueue();
        /// <summary>
        /// Counts guard-scene updates before the wait list is processed: the first two updates
        /// raise it from 0 to 2, and from the third on UpdateWaitList runs every update.
        /// </summary>
        private int delayHaloBuffFrame = 0;

        /// <summary>
        /// Construction order matters: facing, hate system and view trigger come first, then
        /// summoner registration, the skill-info event, the summon lifetime and attack interval,
        /// the skill system, and finally the event hooks. Any exception is logged and rethrown, so
        /// a unit is never left half-built.
        /// </summary>
        public XSangoUnit(InstanceZone zone, CommonAI.Zone.UnitInfo info, string name, byte force, int level)
            : base(zone, info, name, force, level)
        {
            try
            {
                Direction = GetForceDirection();
                mHateSystem = TemplateManager.Factory.CreateHateSystem(this) as XSangoHateSystem;
                mViewTrigger = new ViewTriggerRoundCenter(zone, info.GuardRange);
                mViewTrigger.setListener(this);
                mViewTrigger.Enable = true;

                // The summoner link is read from the properties, so a summon joins its summoner's
                // list as soon as it is constructed.
                xSangoProp = info.Properties as XSangoUnitProperties;
                isElement = xSangoProp.IsElement;
                if (xSangoProp != null && xSangoProp.Summoner != null)
                {
                    xSangoProp.Summoner.AddToSummonList(this);
                }

                // Queues the initial skill level data as an Init skill validation event before any
                // skill list is built.
                SendValidateSkillInfo(xSangoProp.SkillInfo);

                isSummon = info.LifeTimeMS > 0;
                if (isSummon)
                {
                    // The lifetime interval is created and advanced by one zone update at once, so
                    // the creation frame already counts toward the summon's LifeTimeMS.
                    summonInterval = new TimeInterval<int>(info.LifeTimeMS);
                    summonInterval.Update(Parent.UpdateIntervalMS);
                }
                // Cooldown length comes from LaunchSkillInterval; SendSkillSpeed later compares
                // changed intervals against this same base value.
                attackInterval = new TimeInterval<int>(xSangoProp.LaunchSkillInterval);
                // Runs with mIsMakeAvatar still false, so the bear-skill filter that reads
                // launchSkillActiveInit is not reached before that field is set.
                InitSkillSystem(Info.BaseSkillID, Info.Skills);
                // Keeps the first active list; later skill changes assign a new list to
                // launchSkillActive and leave this one as it is.
                launchSkillActiveInit = launchSkillActive;

                // These five handlers are removed again in onRemoved, but only when a virtual unit
                // has been set.
                base.OnAttack += OnAttackHandler;
                base.OnActivated += onUnitActivated;
                base.OnDead += OnDeadHandler;
                base.OnSkillChanged += OnSkillChangedHandler;
                base.OnRebirth += OnRebirthHandler;
                OnStateChanged += XSangoUnit_OnStateChanged;

            }
            catch (Exception e)
            {
                XSGLogger.GetInstance().Log("XSangoUnit单位初始化错误!" + e.ToString());
                // Rethrows the original exception with its stack, so the zone still sees the
                // construction failure after it has been logged.
                throw;
            }

        }

        void XSangoUnit_OnStateChanged(CommonAI.Zone.Instance.InstanceUnit obj, CommonAI.Zone.Instance.InstanceUnit.State old_state, CommonAI.Zone.Instance.InstanceUnit.State new_state)
        {

        }

        /// <summary>
        /// Delegates to the virtual unit; StateGuard clears the must-crit flag on a later action,
        /// depending on needRemoveMustCritNextAction.
        /// </summary>
        public void SetMustCritNextAction()
        {
            mVirtual.SetMustCritNextAction();
            
        }

        /// <summary>
        /// Facing is reset after the base add, so a unit placed into the zone faces its force's
        /// forward direction.
        /// </summary>
        protected override void onAdded()
        {
            base.onAdded();
            Direction = GetForceDirection();
        }

        public void SetVirtual(XSangoVirtualUnit virtualUnit)
        {
            mVirtual = virtualUnit;
        }

        public XSangoVirtualUnit GetVirtual()
        {
            return mVirtual;
        }

        #region 调整ai状态
        /// <summary>
        /// 进入战斗积极的ai
        /// </summary>
        public bool IsInStateAttackTarget
        {
            // True only while the current state is StateAttackTarget.
            get
            {
                return CurrentState is StateAttackTarget;
            }
        }

        /// <summary>
        /// Goes through BlockSkillState, so a skill in progress is cut off and hands over to the
        /// chase state.
        /// </summary>
        public void ChangeToAttackTarget(XSangoUnit targetUnit, float speed)
        {
            BlockSkillState(new StateAttackTarget(this, targetUnit, speed));
        }
        /// <summary>
        /// Walks straight at one target until its centre lies inside this unit's body block, or the
        /// target is gone or dead, then drops into guard.
        /// </summary>
        public class StateAttackTarget : State
        {
            private readonly XSangoUnit xunit;
            private XSangoUnit targetUnit;
            private XSGMoveDirectTargetAI mMoveAI = null;
            public StateAttackTarget(XSangoUnit x, XSangoUnit targetUnit, float speed)
                : base(x)
            {
                xunit = x;
                this.targetUnit = targetUnit;
                mMoveAI = new XSGMoveDirectTargetAI(xunit, targetUnit, speed);
            }

            /// <summary>
            /// Returns true only for a new StateGuard; the other states in this class return false
            /// only for StateIdle.
            /// </summary>
            public override bool onBlock(State new_state)
            {
                if (new_state is StateGuard)
                {
                    return true;
                }
                return false;
            }

            protected override void onInit()
            {

            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {

            }

            protected override void onUpdate()
            {
                // Does nothing until the unit has entered the scene, so units still walking in
                // from outside stand still in this state.
                if (xunit.isInside())
                {
                    // The stop test uses BodyBlockSize as the radius around this unit, so the
                    // chase ends when the two bodies overlap rather than at skill range.
                    if (targetUnit == null || targetUnit.IsDead || CMath.includeRoundPoint(xunit.X, xunit.Y, xunit.BodyBlockSize, targetUnit.X, targetUnit.Y))
                    {
                        xunit.guard();
                        xunit.SendIdle();
                        return;
                    }
                    // The direct-target move AI advances one step toward the target at the speed
                    // given to ChangeToAttackTarget, and the move animation is sent each frame.
                    mMoveAI.Update();
                    xunit.SendMove();
                }
            }
        }
        /// <summary>
        /// 向目标靠近的、并且队形一致的ai
        /// </summary>
        public bool IsInStateFormate
        {
            get
            {
                // True only while the current state is StateFormate.
                return CurrentState is StateFormate;
            }
        }

        public void ChangeToFormate()
        {
            // Skipped when already in formation, so repeated calls do not restart the state.
            if (!IsInStateFormate)
                BlockSkillState(new StateFormate(this));
        }
        /// <summary>
        /// Formation march: every unit walks straight in its force direction at MoveSpeedSEC plus
        /// speedFormateOffset, regardless of enemies.
        /// </summary>
        public class StateFormate : State
        {
            private readonly XSangoUnit xunit;
            public StateFormate(XSangoUnit x) : base(x)
            {
                xunit = x;
            }

            /// <summary>
            /// Returns false only for StateIdle, true for every other new state; the same rule is
            /// used by most states here.
            /// </summary>
            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }

                return true;
            }

            protected override void onInit()
            {

            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {

            }

            protected override void onUpdate()
            {
                // Facing is re-applied each frame, so anything that turned the unit is undone
                // while marching.
                xunit.Direction = xunit.GetForceDirection();
                // moveBypass moves along the angle for one zone interval, so the step length is
                // the speed times the update interval.
                xunit.moveBypass(xunit.Direction, xunit.MoveSpeedSEC + xunit.speedFormateOffset, zone.UpdateIntervalMS);
                xunit.SendMove();
            }
        }
        /// <summary>
        /// 判断该单位能否进入下个场景
        /// </summary>
        /// <returns></returns>
        public bool DetectIntoNext()
        {
            // Until the unit has passed, every call switches it into StateGotoNext, which also
            // clears its buffs, and then tests X against the right outer edge. Both forces are
            // measured against the right edge, and the into-next event is queued the first time
            // the test passes.
            if (!IsIntoNext)
            {
                ChangeToGotoNext();

                IsIntoNext = (X >= XSGScene.OutsideRightX);

               if (IsIntoNext)
               {
                    SendIntoNextEvent();
                }
                    
            }
            // Returns the latched result, so callers can poll this every frame.
            return IsIntoNext;
        }
        /// <summary>
        /// 进入下个场景的AI
        /// </summary>
        public bool IsInStateGotoNext
        {
            get
            {
                // True only while the current state is StateGotoNext.
                return CurrentState is StateGotoNext;
            }
        }

        public void ChangeToGotoNext()
        {
            // Buffs are cleared on every call, even when the unit is already in StateGotoNext.
            clearBuffs();
            if (!IsInStateGotoNext)
                BlockSkillState(new StateGotoNext(this));
        }

        public bool IsInStateGameOver
        {
            get
            {
                // True only while the current state is StateGameOver.
                return CurrentState is StateGameOver;
            }
        }
        public void ChangeToGameOver()
        {
            // Buffs are cleared on every call, even when the unit is already in StateGameOver.
            clearBuffs();
            if (!IsInStateGameOver)
                BlockSkillState(new StateGameOver(this));
        }
        /// <summary>
        /// Walks in the force direction at MoveSpeedSEC plus speedGotoNextOffset toward the next
        /// scene; summons do not follow.
        /// </summary>
        public class StateGotoNext : State
        {
            private readonly XSangoUnit xunit;
            public StateGotoNext(XSangoUnit x) : base(x)
            {
                xunit = x;
            }

            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }

                return true;
            }

            protected override void onInit()
            {
                // A summon is killed without fly words when this state initializes, so only
                // non-summons go on to the next scene.
                if (xunit.isSummon)
                {
                    xunit.Kill(false);

                }
            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {
                
            }

            protected override void onUpdate()
            {
                // Facing is re-applied each frame, just as in formation.
                xunit.Direction = xunit.GetForceDirection();

                xunit.moveBypass(xunit.Direction, xunit.MoveSpeedSEC + xunit.speedGotoNextOffset, zone.UpdateIntervalMS);
                xunit.SendMove();
            }
        }

        /// <summary>
        /// Holds the unit with an empty update; onStateChanged stops fear when this state is
        /// entered.
        /// </summary>
        public class StateGameOver : State
        {
            private readonly XSangoUnit xunit;
            public StateGameOver(XSangoUnit x) : base(x)
            {
                xunit = x;
            }

            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }

                return true;
            }

            protected override void onInit()
            {

            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {

            }

            /// <summary>
            /// No movement or event is sent, so the unit stays in whatever action status it had on
            /// entering.
            /// </summary>
            protected override void onUpdate()
            {

            }
        }

        /// <summary>
        /// 战斗回退的ai
        /// </summary>
        public bool IsInStateBackEscape
        {
            get
            {
                // True only while the current state is StateBackEscape.
                return CurrentState is StateBackEscape;
            }
        }

        public void ChangeToBackEscapeState()
        {
            if (!IsInStateBackEscape)
            {
                // The BACK flag is set before the state change. From then on, onStateChanged sends
                // every later idle back into retreat, and ChangeToGuardState returns at once;
                // nothing in this class sets it back to GUARD.
                xUnitState = XUnitState.BACK;
                BlockSkillState(new StateBackEscape(this));
            }
        }
        /// <summary>
        /// Retreat: walks opposite to its force direction and kills itself once it has left the
        /// scene on its own side.
        /// </summary>
        public class StateBackEscape : State
        {
            private readonly XSangoUnit xunit;

            public StateBackEscape(XSangoUnit x)
                : base(x)
            {
                xunit = x;
            }

            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }
                return true;
            }

            protected override void onInit()
            {
                // Resets the virtual unit's rebirth times to 0,0 as the retreat begins.
                xunit.GetVirtual().SetRebirthTimes(0,0);
            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {
                // Sends idle when the retreat state stops, for example when another state replaces
                // it.
                xunit.SendIdle();
            }

            protected override void onUpdate()
            {
                // Uses the back direction, so force 0 walks toward the left edge and other forces
                // toward the right.
                xunit.Direction = xunit.GetForceBackDirection();
                xunit.moveBypass(xunit.Direction, xunit.MoveSpeedSEC+xunit.speedBackEscapeOffset, zone.UpdateIntervalMS);
                xunit.SendMove();
                // isOutside checks the force's own back edge: OutsideLeftX for force 0,
                // OutsideRightX for the others; the kill sends no fly words.
                if (xunit.isOutside())
                {
                    xunit.Kill(false);
                }
            }
        }


        public CommonAI.Zone.Instance.InstanceUnit.State GetUnitCurrentState()
        {
            // Exposes the protected current state to outside callers.
            return CurrentState;
        }

        //超时时间
        private int mBulletTime = 0;
        /// <summary>
        /// Wall-clock time of the last bullet-time step; onUpdate subtracts the real milliseconds
        /// since this moment from mBulletTime, not the zone interval.
        /// </summary>
        private long mStartTime = 0;
        /// <summary>
        /// Gate for SetBulletTime; while false, big skills start no bullet time.
        /// </summary>
        private bool mBulletTimeEnable = false;
        #endregion
        /// <summary>
        /// Millisecond delay queue, ticked by the zone interval in onUpdate only while the unit is
        /// not paused; AddTimeDelayMS and LaunchTimingSpell schedule on it.
        /// </summary>
        private TimeTaskQueue mTimeTasks = new TimeTaskQueue();
        #region GetSet方法

        public bool IsLaunchingSkill()
        {
            // Set when a StateSkill becomes current and cleared by SkillStateStopHandler when that
            // skill state stops.
            return mIsLaunchingSkill;
        }

        public void SetBulletTimeEnable(bool enable)
        {
            mBulletTimeEnable = enable;
        }
        private bool IsInBulletTime()
        {
            // A dead unit is never in bullet time, even with time left; Pause and
            // FreshBigSkillFeature depend on this.
            return !base.IsDead && (mBulletTime > 0);
        }

        private void SetBulletTime(int time)
        {
            // Non-positive times and a disabled gate are ignored; otherwise the remaining time is
            // replaced, not added to, and the clock restarts now.
            if (time <= 0 || !mBulletTimeEnable)
            {
                return;
            }
            mBulletTime = time;

            mStartTime = CUtils.CurrentTimeMS;
        }

        /// <summary>
        /// Builds the active set from either the template skills or the LaunchSkillActive CSV, then
        /// removes inactive entries from the given list in place. At construction that list is
        /// Info.Skills itself. It re-sorts skills into the typed lists, maps element skills and
        /// rebuilds the launch queue.
        /// </summary>
        private void InitSkillSystem(LaunchSkill baseSkill, List<LaunchSkill> list)
        {

            passiveSkillList.Clear();
            normalSkillList.Clear();
            smallSkillList.Clear();
            bigSkillList.Clear();

            currentSkill = null;
            edgeOutSkill = null;
            List<int> skillIdList = null;
            launchSkillActive = new List<int>();
            // 是否变身
            if (string.IsNullOrEmpty(xSangoProp.LaunchSkillActive) || mIsMakeAvatar)
            {
                // 从ME的list里读取出数据
                skillIdList = ParseSkillsList(baseSkill, list);
                // In avatar mode a skill with a positive BearControlSkillID is kept only if that
                // control skill was in the original active list from construction.
                if (mIsMakeAvatar)
                {
                    // 找出熊技能
                    for (int i = 0; i < skillIdList.Count; ++i)
                    {
                        // Template lookups here assume every listed skill has
                        // XSangoSkillProperties.
                        XSangoSkillProperties skillProperties = Templates.getSkill(skillIdList[i]).Properties as XSangoSkillProperties;
                        if (skillProperties.BearControlSkillID > 0)
                        {//是熊技能
                            // A bear skill whose control skill was never active is dropped from
                            // the candidate list.
                            if (!launchSkillActiveInit.Contains(skillProperties.BearControlSkillID))//actList 没有这个技能
                            {
                                //抹去
                                skillIdList.RemoveAt(i);
                                // Steps back one index after the removal, so the element that
                                // shifted into this slot is checked too.
                                --i;
                            }
                        }
                    }
                }
                // ParseSkillsList returns only normal and non-passive, non-big skills, so in this
                // branch launchSkillActive holds no passive or big IDs. The passive and big lists
                // filled during that call survive, because nothing clears them before the second
                // parse below.
                launchSkillActive = skillIdList;
            }
            else
            {
                // The custom list is a comma-separated string; empty and non-integer entries are
                // skipped, so "101,,x,102" yields 101 and 102.
                string[] custom_list = xSangoProp.LaunchSkillActive.Split(',');
                foreach (string skillText in custom_list)
                {
                    int id = 0;
                    if (skillText != "" && Int32.TryParse(skillText, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    {
                        launchSkillActive.Add(id);
                    }
                }
                // 然后找出始终激活的 技能
                foreach (LaunchSkill fullSkill in list)
                {
                    // Template skills not named in the custom list are still activated when their
                    // properties mark them always active.
                    if (!launchSkillActive.Contains(fullSkill.SkillID))
                    {
                        XSangoSkillProperties skillProperties = Templates.getSkill(fullSkill.SkillID).Properties as XSangoSkillProperties;
                        if (skillProperties.IsAlwaysActive)
                        {
                            launchSkillActive.Add(fullSkill.SkillID);
                        }
                    }
                }
                // 有的技能可能会被替换
                foreach (LaunchSkill fullSkill in list)
                {
                    // A second pass adds a template skill whose awakeReplaceSkillID is already
                    // active; the dictionary then maps the replaced ID to it, so ResetSkillQueue
                    // can swap it into the queue.
                    if (!launchSkillActive.Contains(fullSkill.SkillID))
                    {
                        XSangoSkillProperties skillProperties = Templates.getSkill(fullSkill.SkillID).Properties as XSangoSkillProperties;
                        // The ID lookup runs first and the positive check second, so an ID of 0 or
                        // less never counts even if it appears in the active list.
                        if (launchSkillActive.Contains(skillProperties.awakeReplaceSkillID) && skillProperties.awakeReplaceSkillID > 0)
                        {
                            launchSkillActive.Add(fullSkill.SkillID);
                            // Written by index, so when two skills replace the same ID the later
                            // one in the template list wins.
                            awakeReplaceSkillDic[skillProperties.awakeReplaceSkillID] = fullSkill.SkillID;
                        }
                    }
                }
            }
            //  从全部skillList（所有可能的技能）找出不在已激活技能中的技能将其除去
            for (int i = list.Count - 1; i >= 0; --i)
            {
                // Walks backwards so removals do not shift unvisited entries; the list passed in
                // is changed for the caller as well.
                if (!launchSkillActive.Contains(list[i].SkillID))
                {
                    list.RemoveAt(i);
                }
            }

            // 把所有已激活的技能放进 非主动技能集中,更新技能表
            skillIdList = ParseSkillsList(baseSkill, list);
            //添加左慈元素元素对应技能
            if (isElement)
            {
                // Only element units map element skills, and each skill's ElementJoinType name
                // becomes the key that GetNextElementSkill looks up.
                foreach (int skillId in launchSkillActive)
                {
                    XSangoSkillProperties skillProperties = Templates.getSkill(skillId).Properties as XSangoSkillProperties;
                    if (skillProperties.elementJoinType != ElementJoinType.None)
                    {
                        string type = skillProperties.elementJoinType.ToString();
                        // A second skill with the same join type is logged as an error and
                        // ignored; the first one stays mapped.
                        if (elementSkillDic.ContainsKey(type))
                        {
                            XSGLogger.Instance.LogError("元素组合技能重复 " + type);
                        }
                        else
                        {
                            elementSkillDic[type] = skillId;
                        }
                    }
                }
            }

            //根据已激活的技能字符串或者 激活技能集 初始化技能队列，
            ResetSkillQueue();
        }
        /// <summary>
        /// Builds the launch queue from the active skills, at start, on a skill change and on
        /// rebirth.
        /// </summary>
        private void ResetSkillQueue()
        {
            // Clears the current skill so the guard state pulls a fresh one from the rebuilt
            // queue.
            currentSkill = null;
            launchSkillQueue = new Queue<int>();
            // Queue source: in avatar mode, or when no LaunchSkillQueue string is set,
            // MakeAvatarSkillQueue is used if present, otherwise the active list in order.
            // Otherwise the LaunchSkillQueue string is parsed and awakened replacements are
            // applied.
            if (string.IsNullOrEmpty(xSangoProp.LaunchSkillQueue) || mIsMakeAvatar)
            {
                if (string.IsNullOrEmpty(xSangoProp.MakeAvatarSkillQueue))
                {
                    foreach (int id in launchSkillActive)
                    {
                        launchSkillQueue.Enqueue(id);
                    }
                }
                else
                {
                    // Entries not in the active list are dropped and repeated IDs are kept, so
                    // "5,5,7" queues 5, 5, 7 and skill 5 comes up twice per cycle.
                    string[] strArray = xSangoProp.MakeAvatarSkillQueue.Split(',');
                    foreach (string skillText in strArray)
                    {
                        if (skillText == "")
                        {
                            continue;
                        }
                        int id = 0;
                        if (int.TryParse(skillText, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                        {
                            if (launchSkillActive.Contains(id))
                            {
                                launchSkillQueue.Enqueue(id);
                            }
                        }
                    }
                }
            }
            else
            {
                // Same parsing rules as the avatar queue: blank and non-integer entries are
                // skipped and inactive IDs are filtered out.
                string[] strArray = xSangoProp.LaunchSkillQueue.Split(',');
                foreach (string skillText in strArray)
                {
                    if (skillText == "")
                    {
                        continue;
                    }
                    int id = 0;
                    if (int.TryParse(skillText, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    {
                        if (launchSkillActive.Contains(id))
                        {
                            launchSkillQueue.Enqueue(id);
                        }
                    }
                }
                // Replacements apply only in this branch; the avatar queue keeps the original IDs.
                if (awakeReplaceSkillDic.Count > 0 && launchSkillQueue.Count > 0)
                {
                    // Count stays the same because each pass dequeues one entry and enqueues one,
                    // so one full rotation keeps the order: [1,2] with 1 mapped to 9 becomes
                    // [9,2].
                    for (int i = 0; i < launchSkillQueue.Count; ++i)
                    {
                        int id = launchSkillQueue.Dequeue();
                        if (awakeReplaceSkillDic.ContainsKey(id))
                        {
                            launchSkillQueue.Enqueue(awakeReplaceSkillDic[id]);
                        }
                        else
                        {
                            launchSkillQueue.Enqueue(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the base skill first, then each list entry that has a template with properties. A
        /// null list logs and returns the base skill's result alone; passive and big skills are
        /// sorted into their lists but never returned.
        /// </summary>
        private List<int> ParseSkillsList(LaunchSkill baseSkill, List<LaunchSkill> list)
        {
            List<int> rlt = new List<int>();
            if (baseSkill != null)
            {
                PushSkillIntoSkillList(baseSkill, rlt);
            }
            // This guard covers only this parse; InitSkillSystem itself still walks the list.
            if (list == null)
            {
                if (XSGLogger.LogEnable)
                {
                    XSGLogger.GetInstance().Log("XSangoUnit skills模板错误：skills = null");
                }
                return rlt;
            }
            foreach (LaunchSkill skill in list)
            {
                if (skill == null)
                {
                    continue;
                }
                // Entries without a template or properties are skipped silently here, while
                // PushSkillIntoSkillList logs a missing template for the base skill.
                SkillTemplate st = getSkill(skill.SkillID);
                if (st == null || st.Properties == null)
                {
                    continue;
                }
                PushSkillIntoSkillList(skill, rlt);
            }
            return rlt;
        }
        /// <summary>
        /// Files one skill into its typed list by SkillType and appends it to the result only for
        /// normal and other non-passive, non-big types.
        /// </summary>
        private void PushSkillIntoSkillList(LaunchSkill launchSkill, List<int> rlt)
        {
            SkillTemplate st = getSkill(launchSkill.SkillID);
            if (st == null)
            {
                if (XSGLogger.LogEnable)
                {
                    XSGLogger.GetInstance().Log("XSangoUnit PushSkillIntoSkillList error " + launchSkill.SkillID + "找不到模板.");
                }
                return;
            }
            XSangoSkillProperties skillProperties = st.Properties as XSangoSkillProperties;
            // The cast assumes XSangoSkillProperties on every skill template.
            switch (skillProperties.SkillType)
            {
                case XSangoSkillType.PassiveSkill:
                    if (!passiveSkillList.Contains(launchSkill.SkillID))
                    {
                        passiveSkillList.Add(launchSkill.SkillID);
                    }
                    break;
                case XSangoSkillType.BigSkill:
                    if (!bigSkillList.Contains(launchSkill.SkillID))
                    {
                        bigSkillList.Add(launchSkill.SkillID);
                    }
                    break;
                // A normal skill is returned only the first time it is seen, so duplicates in the
                // template list appear once.
                case XSangoSkillType.NormalSkill:
                    if (!normalSkillList.Contains(launchSkill.SkillID))
                    {
                        normalSkillList.Add(launchSkill.SkillID);
                        rlt.Add(launchSkill.SkillID);
                    }
                    break;
                // Every other type counts as small; it is returned on every call, even when
                // already in the small list, so a repeated small skill can appear twice in the
                // result.
                default:
                    if (!smallSkillList.Contains(launchSkill.SkillID))
                    {
                        smallSkillList.Add(launchSkill.SkillID);
                    }
                    rlt.Add(launchSkill.SkillID);
                    break;
            }
        }

        /// <summary>
        /// Each skill change flips avatar mode, so the first change enters it and the next one
        /// leaves it. The new skill states are turned back into LaunchSkill entries and the skill
        /// system is rebuilt. Passives are triggered again only when entering avatar mode.
        /// </summary>
        private void OnSkillChangedHandler(InstanceUnit obj, InstanceUnit.SkillState baseSkill, InstanceUnit.SkillState[] skills)
        {
            mIsMakeAvatar = !mIsMakeAvatar;
            LaunchSkill baseLaunchSkill = null;
            if (baseSkill != null)
            {
                baseLaunchSkill = baseSkill.LaunchSkill;
            }
            List<LaunchSkill> skillList = null;
            // A null skill array leaves skillList null, which ParseSkillsList logs as a template
            // error.
            if (skills != null)
            {
                skillList = new List<LaunchSkill>();
                foreach (InstanceUnit.SkillState skill in skills)
                {
                    skillList.Add(skill.LaunchSkill);
                }
            }
            InitSkillSystem(baseLaunchSkill, skillList);
            if (mIsMakeAvatar)
            {
                PassiveSkillTrigger();
            }
        }

        /// <summary>
        /// Per-update logic in a fixed order: delayed buffs, then the big-skill UI flags, then
        /// either the one-time setup or the per-frame passive and fear work. After that come summon
        /// expiry, the wait list, the view trigger, overlap correction and the virtual unit update.
        /// </summary>
        protected virtual void OnXSangoUnitUpdate()
        {
            // Delayed buffs are applied before anything else this update, so a buff whose
            // countdown ends now is already active for the guard logic.
            FreshDelayBuff();
            FreshBigSkillLaunch();
            FreshBigSkillFeature();
            if (!isInit)
            {
                // 同步创建时的mana
                if (xSangoProp.ExtraData1 == 3 && xSangoProp.ExtraData2 > 0)
                {
                    // When ExtraData1 equals 3 and ExtraData2 is positive, ExtraData2 is added
                    // once as MP, with the matching MP events.
                    ModifyMP((int)xSangoProp.ExtraData2);
                }
                // The setup runs on the first update, not in the constructor, because it reads
                // mVirtual, which SetVirtual provides after construction.
                isInit = true;
                SendSummon();
                SendRebirth();
                // The first hate target is chosen only after the view trigger has had a chance to
                // fill the lists.
                mHateSystem.InitFirstTarget();
                SendValidateMirrorPropEvent(mVirtual.mMirrorProp);
                // Sends the speed ratio of the virtual unit's mirrored interval against the
                // template interval, so a start-up speed change is visible at once.
                SendSkillSpeed(mVirtual.mMirrorProp.LaunchSkillInterval);
                if (isElement)
                {
                    // Marks this unit's whole side as able to take element items;
                    // CanAddElementItem is stored on the scene per force.
                    CanAddElementItem = isElement;
                }
            }
            else
            {
                // Passives fire once when the guard scene is first seen. PassiveSkillTrigger sets
                // the same flag itself, so an earlier trigger, for example from
                // ChangeToGuardState, suppresses this one.
                if (!isRescueActivePassive && XSGScene.IsInGuard)
                {
                    isRescueActivePassive = true;
                    PassiveSkillTrigger();
                }

                // Fear movement runs from here, not from a state, so it works whatever state is
                // current; StateGuard pauses its own actions while feared.
                if (IsInFearState)
                {
                    FearMove();
                }
            }

            if (isSummon)
            {
                // The HP-set-to-0 event goes out before the kill, so the display is zeroed even
                // though the summon dies without damage.
                if (summonInterval.Update(Parent.UpdateIntervalMS))
                {
                    //死亡前也要清标记
                    SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Set, 0);
                    kill(null);
                }
            }
            if (XSGScene.IsInGuard)
            {
                // The wait list is processed only from the third guard-scene update on; the
                // counter stops once it passes 1.
                if (delayHaloBuffFrame > 1)
                {
                    UpdateWaitList();
                }
                else
                {
                    delayHaloBuffFrame++;
                }
            }
            // Feeds the current position to the view trigger, which calls back into
            // onObjectEnterView and onObjectLeaveView.
            mViewTrigger.onLookUpdate(Parent, X, Y);

            // Depth 3 lets this unit push one same-force neighbour, whose own correction then gets
            // a depth below zero and goes no further.
            PositionFit(3);
            if (mVirtual != null)
                mVirtual.Update();

        }
        #endregion

        #region 输入消息

        #region 单体自动战斗
        /// <summary>
        /// Set in onStateChanged for any StateSkill and cleared when that skill state stops;
        /// exposed through IsLaunchingSkill.
        /// </summary>
        private bool mIsLaunchingSkill = false;
        /// <summary>
        /// Flipped by OnSkillChangedHandler; while true, InitSkillSystem rebuilds from template
        /// skills and ResetSkillQueue uses the avatar queue.
        /// </summary>
        private bool mIsMakeAvatar = false;
        //  对于发来的时间消息，添加状态缓存以及检测逻辑。
        private XUnitState xUnitState = XUnitState.GUARD;
        /// <summary>
        /// One-shot manual big-skill request from LaunchBigSkill, consumed by StateGuard once
        /// CanLaunchBigSkill succeeds.
        /// </summary>
        private bool mLaunchBigSkill = false;
        /// <summary>
        /// When true, the guard state tries a big skill every tick; switching it off cancels a
        /// pending big skill.
        /// </summary>
        private bool mAutoLaunchSkill = false;

        public static void UseAutoGuard(bool flag)
        {
            // Static, so it changes auto-guard for every unit at once.
            XSangoUnit.mAutoGuard = flag;
        }



        /// <summary>
        /// Runs once per skill state because it unsubscribes itself. If the finished skill was big,
        /// bullet time ends at once. It then advances without isQueue, so a displaced edgeOutSkill
        /// is restored before the queue moves on.
        /// </summary>
        private void SkillStateStopHandler(InstanceUnit obj, CommonAI.Zone.Instance.InstanceUnit.State state)
        {
            mIsLaunchingSkill = false;
            state.OnStop -= SkillStateStopHandler;

            if (currentSkill != null && IsCurrentBigSkill)
            {
                mBulletTime = 0;
                mStartTime = 0;
            }
            getNextQueueSkill();
        }

        // 检查第二输入消息状态。设置单体AI状态。改变相应的Zone的状态。
        protected virtual void onUnitActivated(CommonAI.Zone.Instance.InstanceUnit unit)
        {
            // Units activated before the battle stage wait idle; during battle they enter guard
            // only while auto-guard is on, otherwise they stay in whatever state the base gave
            // them.
            if (XSGScene.state < StageState.BATTLE)
            {
                ChangeToWaitState();
            }
            else if (mAutoGuard)
            {
                guard();
            }
        }
        /// <summary>
        /// Ensures a summon hands its statistics to its summoner at most once.
        /// </summary>
        private bool isAddedSumStatistic = false;

        private void AddSummonStatistic()
        {
            // Returns early once added; without a summoner the flag stays false, so a later call
            // can still try.
            if (isAddedSumStatistic)return;
            
            XSangoUnit summoner = xSangoProp.Summoner;
            if (summoner != null)
            {
                isAddedSumStatistic = true;
                summoner.Statistic.AddSummonStatistic(Statistic);
            }
        }
        /// <summary>
        /// A dead summon hands its statistics to its summoner. A non-summon that cannot rebirth
        /// kills all its summons and reports its final statistics; one that can rebirth keeps them.
        /// </summary>
        protected virtual void OnDeadHandler(InstanceUnit unit, CommonAI.Zone.Instance.InstanceUnit attacker)
        {
            if (isSummon)
            {
                AddSummonStatistic();
            }
            else
            {
                if (!IsCanRebirth)
                {
                    KillAllSummonUnit();
                    SendStatisticEvent();
                }
            }
        }

        protected virtual void OnRebirthHandler(InstanceUnit unit)
        {
            // After rebirth the queue is rebuilt from the current active list and currentSkill is
            // cleared, so the cycle starts from the front.
            ResetSkillQueue();
        }

        /// <summary>
        /// Starts bullet time for the big skill and, for MP-consuming skills, subtracts the full
        /// MPMax. For example, 120 MP with MPMax 100 leaves 20, and the change is sent as a Skill
        /// MP event.
        /// </summary>
        private void LaunchBigSkillProcess()
        {
            XSangoSkillProperties props = currentSkill.Properties as XSangoSkillProperties;
            SetBulletTime(props.BuilletTime);

            if (props.IsConsumeMP)
            {
                int maxMP = GetVirtual().mMirrorProp.MPMax;
                mp += -maxMP;
                SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Skill, -maxMP);
            }
        }

        public bool IsBigSkill(int id)
        {
            // Checks the big list filled by InitSkillSystem, so a big skill that is not in that
            // list is treated as a normal launch.
            return bigSkillList.Contains(id);
        }
        private bool IsCurrentBigSkill
        {
            get
            {
                // Uses TemplateID, while CanLaunchBigSkill and CanLaunchSkill test the current
                // skill by ID or by SkillType.
                return currentSkill != null && IsBigSkill(currentSkill.TemplateID);
            }
        }


        public virtual void AddToSummonList(XSangoUnit unit)
        {
            // Called from the summon's constructor; no duplicate check is done.
            mSummonList.Add(unit);
        }

        private void KillAllSummonUnit()
        {
            // Walks backwards so removing inactive entries does not skip any. Active summons get
            // an HP-set-to-0 event and are killed, and the list is emptied at the end.
            if (mSummonList != null && mSummonList.Count > 0)
            {
                for (int i = mSummonList.Count - 1; i >= 0; --i)
                {
                    if (!(mSummonList[i].IsActive))
                    {
                        mSummonList.RemoveAt(i);
                        continue;
                    }
                    mSummonList[i].SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Set, 0);
                    //召唤者的数据转移
                    AddSummonStatistic();
                    mSummonList[i].kill(null);
                }
            }

            mSummonList.Clear();
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later kills and additions.
        /// </summary>
        public virtual List<XSangoUnit> GetSummonList()
        {
            return mSummonList;
        }
        /// <summary>
        /// 切换自动释放大招，自动——>手动 时取消当前大招
        /// </summary>
        /// <param name="v"></param>
        public void SetAutoLaunchSkill(bool v)
        {
            // Turning auto mode off drops a big skill that is current but not yet launched, so
            // manual control starts from a normal queued skill.
            mAutoLaunchSkill = v;
            if (!mAutoLaunchSkill)
            {
                CancelBigSkill();
            }
        }

        /// <summary>
        /// Main combat state: waits for the attack interval, picks a skill, follows the hate target
        /// and either attacks within range or walks toward it.
        /// </summary>
        public class StateGuard : State
        {
            private readonly XSangoUnit xunit;
            private MoveBlockResult result;
            private bool IsMove = false;
            private bool isCanDoAction = false;

            /// <summary>
            /// Move AI reused across frames; doMove retargets it to the current target's position
            /// before each update.
            /// </summary>
            private XSGMoveAI mMoveAI  = null;

            public StateGuard(XSangoUnit x)
                : base(x)
            {
                xunit = x;
                mMoveAI= new XSGMoveAI(xunit);
            }

            /// <summary>
            /// Returns false only for StateIdle, true for every other new state.
            /// </summary>
            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }

                return true;
            }

            protected override void onInit()
            {

            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {

            }

            /// <summary>
            /// Read by onStateChanged when damage interrupts this state, so the cooldown can be
            /// reset when guard resumes.
            /// </summary>
            public bool IsCanDoAction()
            {
                return isCanDoAction;
            }

            protected override void onUpdate()
            {
                UpdateAction();
            }
            private void UpdateAction()
            {
                // Fear returns before the cooldown ticks, so the attack timer is frozen while the
                // unit is feared.
                if (xunit.IsInFearState)
                {
                    return;
                }
                // Latches readiness: once the interval fires, the flag stays true until an attack,
                // a move block or an empty enemy list clears it.
                if (!isCanDoAction)
                {
                    isCanDoAction = xunit.attackInterval.Update(xunit.Parent.UpdateIntervalMS);
                }

                // Stun stops all action after the cooldown tick, so a stunned unit still becomes
                // ready but does nothing.
                if (CheckHasStunsBuff())
                {
                    return;
                }
                // Silence replaces the current skill with a random normal skill on every tick and
                // reports it as a Normal skill launch.
                if (CheckHasSilenceBuff())
                {
                    xunit.currentSkill = null;
                    xunit.currentSkill = xunit.getNormalSkill();
                    xunit.SendValidateSkillLaunch(XSGValidateSkill.Skill.Normal);
                }
                else
                {
                    if (xunit.currentSkill == null)
                    {
                        // With no current skill, isQueue=true skips edgeOutSkill and takes the
                        // next queue entry.
                        xunit.getNextQueueSkill(true);
                    }
                }

                // The hate list is refreshed before the big-skill check and the target choice, so
                // both see this tick's enemies.
                xunit.mHateSystem.FreshHateList();

                // A big skill in auto mode, or on manual request, makes the action ready at once
                // and consumes the manual request, even before the cooldown has elapsed.
                if ((xunit.mAutoLaunchSkill || xunit.mLaunchBigSkill) && xunit.CanLaunchBigSkill())
                {
                    isCanDoAction = true;
                    xunit.mLaunchBigSkill = false;
                }

                // With no enemies after entering the scene, readiness is dropped and the unit
                // idles; units still walking in keep their readiness.
                if (isCanDoAction && xunit.HasEnterScene() && xunit.mHateSystem.GetEnemyUnitList().Count == 0)
                {
                    isCanDoAction = false;
                    xunit.SendIdle();
                    IsMove = false;
                }
                else
                {
                    if (isCanDoAction)
                    {
                        // Readiness also needs a hated target that is not retreating; otherwise
                        // the unit moves toward its target instead of attacking.
                        isCanDoAction = xunit.IsCanLaunchSkill();
                    }
                    if (isCanDoAction)
                    {
                        //进行攻击
                        if (xunit.mVirtual.mMirrorProp.needRemoveMustCritNextAction == 0)
                            xunit.mVirtual.mMirrorProp.mustCritNextAction = false;
                        else
                        {
                            xunit.mVirtual.mMirrorProp.needRemoveMustCritNextAction--;
                            if (xunit.mVirtual.mMirrorProp.needRemoveMustCritNextAction < 0)
                                xunit.mVirtual.mMirrorProp.needRemoveMustCritNextAction = 0;
                        }

                        DoAttackProcess();
                    }
                    else
                    {
                        // When not ready, the unit only closes distance to the hated target and
                        // never attacks.
                        UnitMove(xunit.mHateSystem.GetHated());
                    }
                }
            }

            private bool CheckHasStunsBuff()
            {
                // Stun is read from the virtual unit's flag, not the base stun state.
                if (xunit.GetVirtual().hasStunBuff)
                {
                    return true;
                }
                return false;
            }
            private bool CheckHasSilenceBuff()
            {
                if (xunit.GetVirtual().hasSilenceBuff)
                {
                    return true;
                }
                return false;
            }

            private void DoAttackProcess()
            {
                // Without a current skill the attack is skipped and only logged, and readiness
                // stays set for the next tick.
                if (xunit.currentSkill != null)
                {
                    xunit.ActiveSkillsTrigger(xunit.currentSkill.ID, this);
                }
                else
                {
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log(xunit.DesName+"currentSkill = null,无法执行攻击操作");
                    }
                }
            }

            /// <summary>
            /// Launches the current skill at the target. A big skill without enough MP is first
            /// swapped for the next queued skill. A failed launch returns before any MP change.
            /// After success the Lua extra data is applied, then either big-skill bullet time and
            /// MP cost or attack MP gain.
            /// </summary>
            private void doAttack(InstanceUnit target)
            {
                if (xunit.IsCurrentBigSkill)
                {
                    // Only MP-consuming big skills are swapped out; big skills that cost no MP
                    // launch regardless of MP.
                    if ((xunit.currentSkill.Properties as XSangoSkillProperties).IsConsumeMP && !xunit.MPCanLaunchBigSkill)
                    {
                        // 金能不足强制移除大招
                        xunit.getNextQueueSkill();
                    }
                }
                // The private overload records the target for DetectSkillCancel and launches
                // through the base with that target's ID and position.
                var state = xunit.LaunchSkill(xunit.currentSkill.ID, target.ID, target.X, target.Y);
                if (state == null)
                {
                    XSGLogger.GetInstance().LogWarning("{0}尝试对{1}释放技能{2}失败", xunit.DesName, (target as XSangoUnit).DesName, xunit.currentSkill.TemplateID);
                    return;
                }
                if (XSGLogger.LogEnable)
                {
                    XSGLogger.GetInstance().Log(xunit.DesName+"释放技能 = " + xunit.currentSkill.ID + "目标 = " + (target as XSangoUnit).DesName);
                }
                // ParseExtraSkill consumes Lua data prepared for this launch, after a successful
                // launch only.
                xunit.ParseExtraSkill();
                if (xunit.IsCurrentBigSkill)
                    xunit.LaunchBigSkillProcess();
                else
                {
                    // MP gained per ordinary attack comes from the formula helper; a zero result
                    // sends no event.
                    int mp = XSGFormulaHelper.GetInstance().GetUnitAttackAddMP(xunit.GetVirtual());
                    if (mp != 0)
                    {
                        xunit.mp += mp;
                        xunit.SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Attack, mp);
                    }
                }
            }

            /// <summary>
            /// Called by ActiveSkillsTrigger and by Lua scripts. Within currentSkill.AttackRange it
            /// attacks only while ready, otherwise it moves closer; a null target idles the unit
            /// and drops readiness.
            /// </summary>
            public void UnitLaunchSkill(InstanceUnit target)
            {
                if (target != null)
                {
                    if (CMath.includeRoundPoint(xunit.X, xunit.Y, xunit.currentSkill.AttackRange, target.X, target.Y))
                    {
                        if (IsMove)
                        {
                            IsMove = false;
                        }
                        if (isCanDoAction)
                        {
                            doAttack(target);
                        }
                    }
                    else
                    {
                        doMove(target);
                    }
                }
                else
                {
                    xunit.SendIdle();
                    isCanDoAction = false;
                    IsMove = false;
                }
            }
            /// <summary>
            /// Same range test as UnitLaunchSkill but never attacks: within range it stops a
            /// running walk, outside range it walks, and with no target it idles.
            /// </summary>
            private void UnitMove(InstanceUnit target)
            {
                if (xunit.currentSkill == null)
                {
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log(xunit.DesName + "currentSkill = null,无法执行攻击操作");
                    }
                    return;
                }
                if (target != null)
                {
                    // Range is measured from this unit's position to the target's centre with the
                    // skill's AttackRange as radius.
                    if (CMath.includeRoundPoint(xunit.X, xunit.Y, xunit.currentSkill.AttackRange, target.X, target.Y))
                    {
                        if (IsMove)
                        {
                            xunit.SendIdle();
                            IsMove = false;
                        }
                    }
                    else
                    {
                        doMove(target);
                    }
                }
                else
                {
                    xunit.SendIdle();
                    IsMove = false;
                }              
            }
            /// <summary>
            /// Walks one frame toward the target with the move AI, or straight forward when there
            /// is no target. A unit with the NOCONTROL buff and no target only idles. A blocked
            /// move drops readiness and ends the walk.
            /// </summary>
            private void doMove(InstanceUnit target)
            {
                if (!IsMove)
                {
                    IsMove = true;
                }
                
                if (target != null)
                {
                    mMoveAI.TargetX = target.X;
                    mMoveAI.TargetY = target.Y;
                    result = mMoveAI.Update();
                }
                else
                {
                    // The NOCONTROL check applies only to the no-target walk; walks toward a
                    // target go ahead.
                    if (!xunit.GetVirtual().hasNOCONTROLBuff)
                    {
                        xunit.Direction = xunit.GetForceDirection();
                        result = xunit.moveBypass(xunit.Direction, xunit.MoveSpeedSEC, zone.UpdateIntervalMS);
                    }
                    else
                    {
                        if (xunit.CurrentActionStatus != UnitActionStatus.ACTION_STATUS_IDLE)
                        {
                            xunit.SendIdle();
                        }
                        return;
                    }
                }


                // A non-null blocking object means the step was stopped, so the unit idles rather
                // than keep sending move on the spot.
                if (result.obj != null)
                {
                    isCanDoAction = false;
                    IsMove = false;
                }

                if (IsMove)
                {
                    xunit.SendMove();
                }
                else
                {
                    xunit.SendIdle();
                }
            }
        }


        /// <summary>
        /// Last value of CanLaunchSkill sent to the client; an event is queued only when it flips.
        /// </summary>
        private bool isBigSkillLaunch = false;
        /// <summary>
        /// Last bullet-time state sent to the client, under the same edge rule.
        /// </summary>
        private bool isBigSkillFeature = false;
        private void FreshBigSkillLaunch()
        {
            // Compares the live check with the cached flag and queues an event only on change, so
            // a steady state costs no events.
            if (CanLaunchSkill() != isBigSkillLaunch)
            {
                isBigSkillLaunch = !isBigSkillLaunch;

                XSGBigSkillLaunchEvent evt = new XSGBigSkillLaunchEvent();
                evt.IsCanLaunch = isBigSkillLaunch;
                queueEvent(evt);
            }
        }
        private void FreshBigSkillFeature()
        {
            // Same edge detection for bullet time; death also flips it off, because IsInBulletTime
            // excludes dead units.
            if (IsInBulletTime() != isBigSkillFeature)
            {
                isBigSkillFeature = !isBigSkillFeature;

                XSGBigSkillFeatureEvent evt = new XSGBigSkillFeatureEvent();
                evt.IsInFeature = isBigSkillFeature;
                queueEvent(evt);
            }
        }

        public bool IsBigSkillFeature
        {
            get
            {
                return isBigSkillFeature;
            }
        }

        /// <summary>
        /// Queued during the one-time setup so the client learns whether the unit is a summon.
        /// </summary>
        private void SendSummon()
        {
            SummonEvent evt = new SummonEvent();
            evt.IsSummon = isSummon;
            queueEvent(evt);
        }

        private bool IsCanRebirth
        {
            get
            {
                // Summons never rebirth; others do only when the template has a positive rebirth
                // time.
                return !isSummon && Info.RebirthTimeMS > 0;
            }
        }

        public void SendRebirth()
        {
            XSGRebirthEvent evt = new XSGRebirthEvent();
            evt.IsCanRebirth = IsCanRebirth;
            queueEvent(evt);
        }
        public void SendModifyHPEvent(int hp)
        {
            XSGModifyHPEvent evt = new XSGModifyHPEvent();
            evt.hp = hp;
            queueEvent(evt);
        }
        public void SendModifyMPEvent(int mp)
        {
            XSGModifyMPEvent evt = new XSGModifyMPEvent();
            evt.mp = mp;
            queueEvent(evt);
        }

        public void SendFlyWordTips(string tips,XSGFlyWordType type)
        {
            XSGFlyWordTipsEvent evt = new XSGFlyWordTipsEvent();
            evt.tips = tips;
            evt.type = type;
            queueEvent(evt);
        }
        /// <summary>
        /// Reports self damage, damage taken from monsters, healing per second on both sides and
        /// the kill count; called when a unit dies without rebirth.
        /// </summary>
        public void SendStatisticEvent()
        {
            XSGStatisticEvent evt = new XSGStatisticEvent();
            evt.selfDamage = Statistic.SelfDamage;
            evt.enemyDamage = Statistic.MonsterDamage;
            evt.generateHealing = Statistic.SelfHealingPerSecond;
            evt.receiveHealing = Statistic.MonsterHealingPerSecond;
            evt.killUnitCount = Statistic.KillUnitCount;
            queueEvent(evt);
        }

        private void SendIntoNextEvent()
        {
            queueEvent(new XSGIntoNextEvent());
        }
        public void SendValidateAbsorbHPEvent(int hp, int damage, int AbsorbHP)
        {
            XSGValidateAbsorbHPEvent evt = new XSGValidateAbsorbHPEvent();
            evt.hp = hp;
            evt.damage = damage;
            evt.AbsorbHP = AbsorbHP;
            queueEvent(evt);
        }

        public void SendValidateReflectHPEvent(int hp, int damage, int ReboundPhyAtt)
        {
            XSGValidateReboundHPEvent evt = new XSGValidateReboundHPEvent();
            evt.hp = hp;
            evt.damage = damage;
            evt.ReboundPhyAtt = ReboundPhyAtt;
            queueEvent(evt);
        }

        public void SendValidateLockHPEvent(int hp)
        {
            XSGValidateLockHPEvent evt = new XSGValidateLockHPEvent();
            evt.hp = hp;
            queueEvent(evt);
        }
        public void SendValidateHitHPEvent(XSGValidateHitHPEvent evt)
        {
            queueEvent(evt);
        }
        public void SendValidateMirrorPropEvent(XSangoUnitProperties mirrorProp)
        {
            XSGValidateMirrorPropEvent evt = new XSGValidateMirrorPropEvent();
            evt.mirrorProp = mirrorProp;
            queueEvent(evt);
        }
        #endregion //单体自动战斗


        public BitSet64 LastMaskProperty = new BitSet64();

        private  BitSet64 maskProperty = new BitSet64();

        
        /// <summary>
        /// Flushes the property bits collected this frame as one event with the mirror values.
        /// LastMaskProperty keeps this frame's mask even when it is zero, and the mask is cleared
        /// only when something was sent.
        /// </summary>
        public void TriggerValidatePropertyChange()
        {
            LastMaskProperty.Mask = maskProperty.Mask;
            if (maskProperty.Mask != 0)
            {
                try
                {
                    // Exceptions while building the batch event are logged, and the mask is still
                    // cleared, so a bad frame does not repeat.
                    XSGValidatePropertyEvent evt = new XSGValidatePropertyEvent();
                    evt.SetChangeProperty(maskProperty.Mask, mVirtual.mMirrorProp);
                    queueEvent(evt);
                }
                catch (Exception e)
                {
                    XSGLogger.Instance.LogError(e.ToString());
                }
                //清空本次掩码
                maskProperty.Mask = 0;
            }
        }

        /// <summary>
        /// Sends the single change at once and also marks its bit, so the end-of-frame flush sends
        /// the full mirrored value as well.
        /// </summary>
        public void SendValidateUniquePropertyEvent(XSGValidatePropertyEvent.BaseProperty maskIndex, int changeValue)
        {
            maskProperty.Set((int)maskIndex, true);

            XSGValidatePropertyEvent evt = new XSGValidatePropertyEvent();
            evt.SetMaskValue(maskIndex, changeValue);
            queueEvent(evt);
        }
        public void SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange maskIndex, int changeValue)
        {
            XSGValidateHPEvent evt = new XSGValidateHPEvent();
            evt.SetMaskValue(maskIndex, changeValue);
            queueEvent(evt);
        }
        public void SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange maskIndex, int changeValue)
        {
            XSGValidateMPEvent evt = new XSGValidateMPEvent();
            evt.SetMaskValue(maskIndex, changeValue);
            queueEvent(evt);
        }
        /// <summary>
        /// Init-flagged event carrying the template's skill level list; sent once from the
        /// constructor.
        /// </summary>
        private void SendValidateSkillInfo(List<SkillLevelData> skillInfo)
        {
            XSGValidateSkill evt = new XSGValidateSkill();
            evt.mask.Set((int)XSGValidateSkill.Skill.Init, true);
            evt.skillInfo = skillInfo;
            queueEvent(evt);
        }
        private void SendValidateSkillActiveQueue(List<int> skillActiveList, List<int> skillQueueList)
        {
            XSGValidateSkill evt = new XSGValidateSkill();
            evt.mask.Set((int)XSGValidateSkill.Skill.ActiveQueue, true);
            evt.skillActiveList = skillActiveList;
            evt.skillQueueList = skillQueueList;
            queueEvent(evt);
        }
        /// <summary>
        /// No event without a current skill; otherwise the template ID is sent with the given
        /// reason flag, such as Normal, Big, Next or Recover.
        /// </summary>
        private void SendValidateSkillLaunch(XSGValidateSkill.Skill skill)
        {
            if (currentSkill != null)
            {
                XSGValidateSkill evt = new XSGValidateSkill();
                evt.mask.Set((int)skill, true);
                evt.launchSkillID = currentSkill.TemplateID;
                queueEvent(evt);
            }
        }

        /// <summary>
        /// Reports animation speed as base interval over new interval: base 1000 and new 500 give
        /// 2.0, and a new interval of 0 is sent as 1.
        /// </summary>
        public  void SendSkillSpeed(int newSkillInterval)
        {
            XSGSkillSpeedChangeEvent evt = new XSGSkillSpeedChangeEvent();
            if (newSkillInterval == 0)
            {
                evt.speed = 1;
            }
            else
            {
                evt.speed = 1.0f * xSangoProp.LaunchSkillInterval / newSkillInterval;
            }

            queueEvent(evt);
        }

        /// <summary>
        /// Stored on the scene per side, so all units of a force share it; force 0 uses our-side
        /// storage and any other force the enemy storage.
        /// </summary>
        public bool CanAddElementItem
        {
            get
            {
                if (Force == 0)
                {
                    return XSGScene.ourCanAddElement;
                }
                else
                {
                    return XSGScene.enemyCanAddElement;
                }
            }
            // Only the one-time setup sets it, and only to true for element units.
            private set
            {
                if (Force == 0)
                {
                    XSGScene.ourCanAddElement = value;
                }
                else
                {
                    XSGScene.enemyCanAddElement = value;
                }
            }
        }

        public void AddElementItem(int templateID)
        {
            // Items are added only when some element unit on this side has enabled the flag;
            // otherwise a warning is logged.
            if (CanAddElementItem)
            {
                XSGScene.AddElementItem(this, templateID);
            }
            else
            {
                XSGLogger.Instance.LogWarning("{0}不存在左慈元素球武将,不能添加元素球道具", Force == 0 ? "我方" : "敌方");
            }
        }

        #endregion
        public void ChangeToWaitState()
        {
            // Goes through BlockSkillState, so a skill in progress is cut off and stun is cleared
            // before waiting.
            BlockSkillState(new StateWait(this));
        }

        /// <summary>
        /// Idles every frame until another state replaces it; onStateChanged also routes idle here
        /// while the stage is WAIT.
        /// </summary>
        public class StateWait : CommonAI.Zone.Instance.InstanceUnit.State
        {
            private readonly XSangoUnit xunit;
            public StateWait(XSangoUnit x)
                : base(x)
            {
                xunit = x;
            }

            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }

                return true;
            }

            protected override void onInit()
            {

            }


            protected override void onStart()
            {

            }

            protected override void onStop()
            {

            }
            protected override void onUpdate()
            {
                // 待机。
                xunit.SendIdle();
            }
        }
        #region 剧情动画
        
        public void ChangeToStoryRescueEnter(Vector2 targetPos)
        {
            // Cuts off any skill and walks the unit to a story position.
            BlockSkillState(new StateStoryRescueEnter(this, targetPos));
        }
        /// <summary>
        /// Story entry: the unit walks in straight until inside the scene, then uses the move AI
        /// toward the given point and switches to waiting on arrival or when blocked.
        /// </summary>
        public class StateStoryRescueEnter : State
        {
            private readonly XSangoUnit xunit;
            private MoveBlockResult result;
            private MoveAI mMoveAI = null;
            public StateStoryRescueEnter(XSangoUnit x, Vector2 targetPos)
                : base(x)
            {
                xunit = x;
                mMoveAI = new MoveAI(xunit);
                mMoveAI.TargetX = targetPos.X;
                mMoveAI.TargetY = targetPos.Y;
            }

            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }
                return true;
            }

            protected override void onInit()
            {

            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {

            }

            protected override void onUpdate()
            {
                // The straight walk-in is used until isInside latches, and only then is the target
                // point pursued.
                if (xunit.isInside())
                {
                    moveToTarPos();
                }
                else
                {
                    doMove(null);
                }

            }
            private void doMove(InstanceUnit target)
            {
                if (target != null)
                {
                    mMoveAI.TargetX = target.X;
                    mMoveAI.TargetY = target.Y;
                    result = mMoveAI.Update();
                }
                else
                {
                    xunit.Direction = xunit.GetForceDirection();
                    xunit.moveBypass(xunit.Direction, xunit.MoveSpeedSEC + xunit.speedFormateOffset, zone.UpdateIntervalMS);
                }


                if (result.obj != null)
                {
                    xunit.SendIdle();
                }
                else
                {
                    xunit.SendMove();
                }
            }
            private void moveToTarPos()
            {
                result = mMoveAI.Update();
                // Arrival is tested on X only, so the unit waits once its X equals the target X,
                // whatever its Y.
                if (result.obj != null || xunit.X == mMoveAI.TargetX)
                {
                    xunit.ChangeToWaitState();
                }
                else
                {
                    xunit.SendMove();
                }
            }
        }

        /// <summary>
        /// Cuts off any skill and sends this unit after one target, which is killed once this unit
        /// reaches it.
        /// </summary>
        public void ChangeToSecKill(XSangoUnit targetUnit,int delayKillMSTime)
        {
            BlockSkillState(new StateSecKill(this, targetUnit,delayKillMSTime));
        }
        /// <summary>
        /// Sure kill: walks in, approaches the target, casts a normal skill at it in range and then
        /// kills it, at once or after a delay. Without a target it returns to waiting or guard
        /// according to the stage.
        /// </summary>
        public class StateSecKill : State
        {
            private int delayKillMSTime = 0;
            private readonly XSangoUnit xunit;
            private MoveBlockResult result;
            private SkillTemplate normalSkill = null;
            private XSangoUnit targetUnit = null;
            private MoveAI mMoveAI = null;
            public StateSecKill(XSangoUnit x, XSangoUnit targetUnit, int delayKillMSTime)
                : base(x)
            {
                this.delayKillMSTime = delayKillMSTime;
                xunit = x;
                this.targetUnit = targetUnit;
                mMoveAI = new MoveAI(xunit);
                // The normal skill is picked at random once, when the state is built; its
                // AttackRange decides when the target is close enough.
                normalSkill = xunit.getNormalSkill();
            }

            public override bool onBlock(State new_state)
            {
                if (new_state is StateIdle)
                {
                    return false;
                }

                return true;
            }

            protected override void onInit()
            {

            }

            protected override void onStart()
            {

            }

            protected override void onStop()
            {

            }

            protected override void onUpdate()
            {

                if (xunit.isInside())
                {
                    moveToTarUnit();
                }
                else
                {
                    doMove(null);
                }

            }
            private void doMove(InstanceUnit target)
            {
                if (target != null)
                {
                    mMoveAI.TargetX = target.X;
                    mMoveAI.TargetY = target.Y;
                    result = mMoveAI.Update();
                }
                else
                {
                    xunit.Direction = xunit.GetForceDirection();
                    xunit.moveBypass(xunit.Direction, xunit.MoveSpeedSEC, zone.UpdateIntervalMS);
                }


                if (result.obj != null)
                {
                    xunit.SendIdle();
                }
                else
                {
                    xunit.SendMove();
                }
            }
            private void moveToTarUnit()
            {
                if (targetUnit != null)
                {
                    if (CMath.includeRoundPoint(xunit.X, xunit.Y, normalSkill.AttackRange, targetUnit.X, targetUnit.Y))
                    {
                        xunit.LaunchSkill(normalSkill.ID, targetUnit.ID, targetUnit.X, targetUnit.Y);
                        // A delay of zero or less kills at once; a positive delay schedules the
                        // kill on this unit's own time queue.
                        if (delayKillMSTime <= 0)
                        {
                            targetUnit.Kill();
                        }
                        else
                        {
                            // The delayed kill ticks on mTimeTasks, so it waits while this unit is
                            // paused.
                            xunit.AddTimeDelayMS(delayKillMSTime, delegate(TimeTaskMS task)
                            {
                                targetUnit.Kill();
                            });
                        }
                    }
                    else
                    {
                        doMove(targetUnit);
                    }
                }
                else
                {
                    // FORMATE and WAIT stages send the unit to wait; any other stage puts it back
                    // into guard.
                    switch (xunit.XSGScene.state)
                    {
                        case StageState.FORMATE:
                        case StageState.WAIT:
                            xunit.ChangeToWaitState();
                            break;
                        default:
                            xunit.guard();
                            break;
                    }
                }
            }
        }
        #endregion
        #region 自动战斗

        public XSangoScene XSGScene
        {
            get
            {
                // The scene comes from the zone factory on first use and is cached; the factory is
                // assumed to be an XSangoZoneFactory.
                if (xSanguoScene == null)
                {
                    xSanguoScene = (TemplateManager.Factory as XSangoZoneFactory).XSangoScene;
                }
                return xSanguoScene;
            }
        }


        


        /// <summary>
        /// XSangoUnit触发时延任务
        /// </summary>
        /// <param name="delayMS"></param>
        /// <param name="handler"></param>
        public TimeTaskMS AddTimeDelayMS(int delayMS, TickHandler handler)
        {
            // Tasks are ticked in onUpdate only while the unit is not paused, so delays stretch
            // across pauses.
            return mTimeTasks.AddTimeDelayMS(delayMS, handler);
        }


        public string DesName
        {
            get
            {
                // Built once as the side label, the template name and the ID in parentheses; used
                // in log messages.
                if (string.IsNullOrEmpty(desName))
                {
                    desName = String.Format("{0}{1}({2})", Force == 0 ? "我方" : "敌方", Info.Name, ID);
                }
                return desName;
            }
        }

        #region 回调扩展
        public void SetAttackCallBackLua(int id)
        {
            // Arms a one-shot Lua attack callback; OnAttackHandler fires it for the first attack
            // whose source skill matches this ID.
            mAttackCallID = id;
        }
        protected virtual void OnAttackHandler(InstanceUnit obj, InstanceUnit target, int hp, CommonAI.Zone.Instance.Formula.AttackSource source)
        {
            // -1 means nothing is armed, so ordinary attacks return at once.
            if (mAttackCallID == -1)
            {
                return;
            }
            XSangoUnit hitter = target as XSangoUnit;
            int skillID = 0;
            // Skill and spell attacks are identified by the fromSkillID in their attack
            // properties, buff attacks by the buff template ID; other sources keep 0.
            if (source.FromSkill != null || source.FromSpell != null)
            {
                skillID = (source.Attack.Properties as XSangoAttackProperties).fromSkillID;
            }
            else if (source.FromBuff != null)
            {
                skillID = source.FromBuff.TemplateID;
            }


            // The callback is disarmed after firing, so a matching skill triggers it once per
            // SetAttackCallBackLua call.
            if (skillID == mAttackCallID)
            {
                ParseFromAttackCallBack(mVirtual, hitter.mVirtual, source, mAttackCallID);
                mAttackCallID = -1;
            }

        }

        /// <summary>
        /// Loads the Lua chunk named by the ID and calls its ATKCB_&lt;id&gt; function with
        /// attacker, hitter, attack source and ID. A missing chunk returns quietly, a missing
        /// function is logged, and exceptions are logged and swallowed.
        /// </summary>
        public void ParseFromAttackCallBack(XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, CommonAI.Zone.Instance.Formula.AttackSource source, int id)
        {
            try
            {
                ILuaState lua = LuaFactory.Instance.Load(id.ToString());
                if (lua == null) return;
                var func = lua.GetFunction("ATKCB_" + id.ToString());
                if( func != null)
                {
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("技能释放回调 ATKCB_" + id + " 触发");
                    }
                    lua.GetFunction("ATKCB_" + id.ToString()).Call(attacker, hitter, source, id);
                }
                else
                {
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("技能释放回调 ATKCB_" + id + " 触发出错：脚本没有该回调方法");
                    }
                }

            }
            catch (Exception e)
            {
                XSGLogger.GetInstance().Log("技能释放回调 ATKCB_ " + id + " 触发出错：" + e.ToString());
            }
        }
        #endregion

        
        #region  出生和安全进场

        public bool isInside()
        {
            // Without a scene, a unit is never counted as inside.
            if (XSGScene == null)
            {
                return false;
            }
            // The result latches: once inside, the edge is not tested again.
            if (!mHasEnterScene)
            {
                // Force 0 is inside at or right of InsideLeftX, other forces at or left of
                // InsideRightX.
                if (Force == 0)
                {
                    mHasEnterScene = (X >= XSGScene.InsideLeftX);
                }
                else
                {
                    mHasEnterScene = (X <= XSGScene.InsideRightX);
                }
            }



            return mHasEnterScene;
        }
        /// <summary>
        /// Not latched, unlike isInside; each force is tested against its own back edge, left for
        /// force 0 and right for the others.
        /// </summary>
        public bool isOutside()
        {
            if (XSGScene == null)
            {
                return false;
            }
            bool ret = false;
            if (Force == 0)
            {
                ret = (X < XSGScene.OutsideLeftX);
            }
            else
            {
                ret = (X > XSGScene.OutsideRightX);
            }
            return ret;
        }

        public bool HasEnterScene()
        {
            return mHasEnterScene;
        }

        /// <summary>
        /// A unit entering view joins the ally or enemy list at once, but its halo buff waits in
        /// the wait list until it is inside.
        /// </summary>
        private void PushInWaitList(XSangoUnit unit)
        {
            UnitEnterView(unit);
            mWaitList.Add(unit);
            if (OnRescueEnter != null)
            {
                OnRescueEnter(unit);
            }
        }
        protected void UpdateWaitList()
        {
            // Walks backwards so removals do not skip entries; a unit stays here until it is
            // inside the scene.
            for (int i = mWaitList.Count - 1; i >= 0; --i)
            {
                if ((mWaitList[i]).isInside())
                {
                    mVirtual.OnHaloBuffBegin(mWaitList[i]);
                    mWaitList.RemoveAt(i);
                }
            }
        }
        #endregion
        #endregion

        #region 感知
        private void UnitEnterView(XSangoUnit u)
        {
            // Side is decided by comparing forces; duplicates are avoided with the hate system's
            // contains checks.
            if (u.Force == Force)
            {
                if (!mHateSystem.AllianceListContainUnit(u))
                {
                    mHateSystem.AddAllianceUnit(u);
                }
            }
            else
            {
                if (!mHateSystem.EnemyListContainUnit(u))
                {
                    mHateSystem.AddEnemyUnit(u);
                }
            }
        }
        private void UnitLeaveView(XSangoUnit u)
        {
            // Leaving view ends halo buffs from this unit on the other unit but leaves the hate
            // lists as they are.
            mVirtual.OnHaloBuffEnd(u);
        }
        public virtual void onObjectEnterView(ViewTrigger src, InstanceZoneObject obj)
        {
            var unit = obj as XSangoUnit;
            // Player units are ignored by this trigger, as are non-XSangoUnit objects.
            if (unit == null || unit is XSangoPlayerUnit)
            {
                return;
            }
            PushInWaitList(unit);
        }

        public virtual void onObjectLeaveView(ViewTrigger src, InstanceZoneObject obj)
        {
            var unit = obj as XSangoUnit;
            if (unit == null || unit is XSangoPlayerUnit)
            {
                return;
            }
            UnitLeaveView(unit);
        }
        public virtual bool select(ViewTrigger src, InstanceZoneObject obj)
        {
            // Only active units are reported, and only while this unit is active; this unit never
            // selects itself.
            if (obj is InstanceUnit unit && unit.IsActive && this.IsActive)
            {
                if (obj.ID == ID)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion

        #region  相交关系
        public override bool IntersectObj
        {
            get
            {
                // Units never block each other, so the collision walk in moveImpactInner returns
                // right after moving.
                return false;
            }
        }

        /// <summary>
        /// Units ignore map blocking, so moves are not stopped by terrain here.
        /// </summary>
        public override bool IntersectMap
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Paused units skip all unit logic but still run the base update, the batched property
        /// flush and the summon death check.
        /// </summary>
        protected override void onUpdate()
        {
            if (!IsPaused)
            {
                // Bullet time uses real elapsed time: with 3000 ms left and 50 ms since the last
                // step, 2950 remain and the clock restarts from now.
                if (mBulletTime > 0)
                {
                    long now = CUtils.CurrentTimeMS;
                    mBulletTime -= (int)(now - mStartTime);
                    mStartTime = now;
                }
                mTimeTasks.Update(Parent.UpdateIntervalMS);
                frameTaskQueue.Update();
                OnXSangoUnitUpdate();
                DetectSkillCancel();
            }
            base.onUpdate();
            TriggerValidatePropertyChange();
            DetectSummonTogetherDead();

        }
        private void DetectSkillCancel()
        {
            // A skill flagged cancel-self ends as soon as its recorded target is missing or dead;
            // blocking with null passes no follow-up state.
            if (CurrentState is InstanceUnit.StateSkill skillState)
            {
                if ((skillState.SkillData.Properties as XSangoSkillProperties).IsCancelSelf)
                {
                    InstanceUnit unit = skillState.zone.getUnit(targetUnitID);
                    if(unit == null || unit.IsDead)
                    {
                        skillState.block(null);
                    }
                }
            }
        }
        #endregion

        #region 发起技能
        /// <summary>
        /// Only sets which active skill StateGuard uses next and does not launch it. When called
        /// outside a skill state, the old skill is kept as edgeOutSkill and comes back after this
        /// one finishes.
        /// </summary>
        public void LaunchSkill(int skillID)
        {
            // IDs outside the active list are ignored without a log.
            if (launchSkillActive.Contains(skillID))
            {
                var skillTemplate = getSkill(skillID);

                if (skillTemplate != null)
                {
                    if (!(CurrentState is InstanceUnit.StateSkill))
                    {
                        edgeOutSkill = currentSkill;
                    }
                    currentSkill = skillTemplate;
                }
                else
                {
                    XSGLogger.Instance.LogError("技能激活列表不存在技能skillID="+skillID);
                }
            }

        }

        /// <summary>
        /// Marks whether this unit has launched any skill yet.
        /// </summary>
        private bool hasLaunchSkill = false;
        /// <summary>
        /// The base launch gets the target ID and position; the target ID is stored first so
        /// cancel-self skills can check it.
        /// </summary>
        private InstanceUnit.StateSkill LaunchSkill(int skillID, int targetUnitID, float x, float y)
        {
            if (!hasLaunchSkill)
            {
                hasLaunchSkill = true;
                // Buff template 163 is removed from the virtual unit once, on this unit's first
                // skill launch.
                GetVirtual().RemoveBuff(163);
            }
            this.targetUnitID = targetUnitID;
            return base.launchSkill(skillID, new InstanceUnit.LaunchSkillParam(targetUnitID, new Vector2(x, y), false, 0));
        }


        /// <summary>
        /// Central hook for state changes: it stops fear for terminal states and re-routes idle,
        /// tracks skill states, and carries cooldown handling across damage interruptions of guard.
        /// </summary>
        protected override void onStateChanged(InstanceUnit.State old_state, InstanceUnit.State state)
        {
            if( (state is InstanceUnit.StateDead) ||
                (state is XSangoUnit.StateGameOver) ||
                (state is XSangoUnit.StateGotoNext))
            {
                // Fear stops on death, game over and go-next, so FearMove cannot pull the unit off
                // those paths.
                StopFear();
            }
            // Idle never persists: a retreating unit goes back to retreat, a WAIT stage sends the
            // unit to wait, and any other stage sends it to guard.
            if (state is InstanceUnit.StateIdle)
            {
                if (xUnitState == XUnitState.BACK)
                {
                    ChangeToBackEscapeState();
                }
                else
                {
                    if (XSGScene.state == StageState.WAIT)
                    {
                        ChangeToWaitState();
                    }
                    else
                    {
                        guard();
                    }
                }
            }
            if (state is InstanceUnit.StateSkill)
            {
                // The stop handler is attached to this particular skill state and removes itself
                // when it fires.
                mIsLaunchingSkill = true;
                state.OnStop += SkillStateStopHandler;
            }
            if (state is InstanceUnit.StateDamage)
            {
                // Records whether the interrupted guard was ready to act when damage struck.
                if (old_state is StateGuard stateGuard)
                {
                    mGuardStateActionFlag = stateGuard.IsCanDoAction();
                }
            }
            else if (state is StateGuard)
            {
                // On return to guard after such a damage, the cooldown restarts from zero and the
                // record is cleared.
                if (mGuardStateActionFlag)
                {
                    attackInterval.Reset();
                    mGuardStateActionFlag = false;
                }
            }
        }

        private bool mGuardStateActionFlag = false;
        #endregion

        #region 销毁
        protected override void onRemoved()
        {
            // The handlers are removed only when a virtual unit exists; the base removal runs in
            // both cases.
            if (mVirtual != null)
            {
                mVirtual.ClearSceneListener();
                base.OnAttack -= OnAttackHandler;
                base.OnActivated -= onUnitActivated;
                base.OnDead -= OnDeadHandler;
                base.OnSkillChanged -= OnSkillChangedHandler;
                base.OnRebirth -= OnRebirthHandler;
            }
            base.onRemoved();
        }
        #endregion

        #region 暂停
        public override void Pause(bool pause)
        {
            // Pause requests are ignored during bullet time; unpause requests always go through.
            if (pause && IsInBulletTime())
            {
                return;
            }
            base.Pause(pause);
        }

        #endregion

        #region 移动中的碰撞计算

        /// <summary>
        /// Moves by angle and distance, then resolves overlaps. Movable neighbours are pushed
        /// recursively up to depth 10, and hitting an immovable object restores the old position
        /// and reports a block. Because IntersectObj is false here, the method returns false right
        /// after moving.
        /// </summary>
        protected override bool moveImpactInner(float angle, float distance, int depth)
        {
            // Angle is in radians: the cosine gives the X share of the distance and the sine the Y
            // share.
            float dx = (float)(Math.Cos(angle)) * distance;
            float dy = (float)(Math.Sin(angle)) * distance;
            float oldX = X;
            float oldY = Y;
            setPos(X + dx, Y + dy, false);
            if (Templates.CFG.OBJECT_NONE_TOUCH || !IntersectObj)
            {
                return false;
            }

            List<InstanceZoneObject> list = Parent.getNearObjects(X, Y);
            foreach (InstanceZoneObject z in list)
            {
                if (z == this || !z.IntersectObj || !Parent.intersectObject2(this, z))
                {
                    continue;
                }
                if (z.Moveable)
                {
                    XSangoUnit u = z as XSangoUnit;
                    // Beyond depth 10 the chain is not pushed further and the move counts as
                    // blocked.
                    if (depth < 10)
                    {
                        float toZAngle = MathVector.getDegree(0, z.Y - Y);
                        float distanceBetweenUnits = MathVector.getDistance(z.X, z.Y, X, Y);
                        float dist = BodyBlockSize + z.BodyBlockSize;
                        u.moveImpactInner(toZAngle, dist - distanceBetweenUnits, depth + 1);
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    setPos(oldX, oldY, false);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Only while moving and not casting a big skill, steps away from the first overlapping
        /// unit found near this unit. The step is capped per frame, and the neighbour is nudged in
        /// turn when it is on the same side.
        /// </summary>
        private void PositionFit(int depth)
        {
            if(CurrentActionStatus == UnitActionStatus.ACTION_STATUS_MOVE && !IsCurrentBigSkill)
            {
                List<InstanceZoneObject> list = Parent.getNearObjects(X, Y, BodyBlockSize);
                foreach (InstanceZoneObject u in list)
                {
                    if (u is XSangoUnit xu)
                    {
                        if (xu != this && Parent.intersectObject2(this, xu))
                        {
                            float toZAngle = MathVector.getDegree(0, u.Y - Y);
                            float distanceBetweenUnits = MathVector.getDistance(u.X, u.Y, X, Y);
                            // The step is the smaller of the gap between centres and a third of
                            // one update's travel at MoveSpeedSEC, so the separation spreads over
                            // several frames.
                            distanceBetweenUnits = Math.Min(distanceBetweenUnits, MoveHelper.GetDistance(Parent.UpdateIntervalMS, MoveSpeedSEC) / 3);

                            float dx = -(float)Math.Cos(toZAngle) * (distanceBetweenUnits);
                            float dy = -(float)Math.Sin(toZAngle) * (distanceBetweenUnits);
                            setPos(X + dx, Y + dy, false);
                            // The recursive call passes depth minus 10. Starting from 3, the
                            // neighbour gets -7, so it corrects itself but does not pass the push
                            // on.
                            if (depth > 0 && xu.Force == Force)
                            {
                                xu.PositionFit(depth - 10);
                            }
                            // Only the first overlapping unit is handled each frame.
                            break;
                        }
                    }
                }
            }

        }
        #endregion
        #region 靠近目标

        public float GetTargetDirection(InstanceUnit target)
        {
            // Returns R2L when the target lies left of this unit and L2R otherwise, including
            // equal X.
            return target.X < X ? DIRECTION_R2L : DIRECTION_L2R;
        }
        public float GetForceDirection()
        {
            return Force == 0 ? DIRECTION_L2R : DIRECTION_R2L;
        }
        public float GetForceBackDirection()
        {
            return Force == 0 ? DIRECTION_R2L : DIRECTION_L2R;
        }
        #endregion

        #region 技能系统

        public SkillTemplate getNormalSkill()
        {
            // Returns null when there are no normal skills; otherwise one at random, with equal
            // weight.
            if (normalSkillList.Count <= 0)
            {
                return null;
            }
            int index = random.Next(normalSkillList.Count);
            return getSkill(normalSkillList[index]);
        }
        /// <summary>
        /// Element units take their skill from the scene's join type. Otherwise a displaced
        /// edgeOutSkill is restored first unless isQueue is set. Failing that, the queue rotates:
        /// [1,2,3] gives skill 1 and leaves [2,3,1].
        /// </summary>
        public void getNextQueueSkill(bool isQueue = false)
        {
            if (isElement)
            {
                GetNextElementSkill();
            }
            else if (!isQueue && edgeOutSkill != null)
            {
                currentSkill = edgeOutSkill;
                edgeOutSkill = null;
                SendValidateSkillLaunch(XSGValidateSkill.Skill.Recover);
                return;
            }
            else
            {
                if (launchSkillQueue != null && launchSkillQueue.Count > 0)
                {
                    // Dequeue then enqueue keeps the queue cyclic, so it never empties while it
                    // holds entries.
                    int id = launchSkillQueue.Dequeue();
                    launchSkillQueue.Enqueue(id);
                    currentSkill = getSkill(id);
                    // The Next event is sent before the null check; SendValidateSkillLaunch itself
                    // sends nothing when no template was found.
                    SendValidateSkillLaunch(XSGValidateSkill.Skill.Next);
                    if (currentSkill == null)
                    {
                        if (XSGLogger.LogEnable)
                        {
                            XSGLogger.GetInstance().Log("currentSkill = null");
                        }
                    }
                }
            }
        }

        private void GetNextElementSkill()
        {
            // An empty join type falls back to a random normal skill; any other type must be a key
            // of elementSkillDic, because the indexer throws otherwise.
            string type = XSGScene.GetElementJoinType(Force);
            if (string.IsNullOrEmpty(type))
            {
                currentSkill = getNormalSkill();
            }
            else
            {
                currentSkill = getSkill(elementSkillDic[type]);
            }
        }

        #endregion

        #region 获得战斗场景后的相关方法

        public void AddStageHP()
        {
            // Adds the mirrored per-stage HP recovery through ModifyHP, so both HP events are
            // sent.
            ModifyHP(mVirtual.mMirrorProp.RecoverHPStage);
        }

        public void ModifyHP( int hp)
        {
            // Changes HP by the signed amount without clamping here, then sends the display and
            // validation events with the same value.
            this.hp += hp;
            SendModifyHPEvent(hp);
            SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Modify, hp);
        }
        public void ModifyMP(int mp)
        {
            // Signed MP change, reported as a Recover MP validation event even when the amount is
            // negative.
            this.mp += mp;
            SendModifyMPEvent(mp);
            SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Recover, mp);
        }
        public void AddStageMP()
        {
            // Adds the mirrored per-stage MP recovery directly, with the same two events as
            // ModifyMP.
            this.mp += mVirtual.mMirrorProp.RecoverMPStage;
            SendModifyMPEvent(mVirtual.mMirrorProp.RecoverMPStage);
            SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Recover, mVirtual.mMirrorProp.RecoverMPStage);
        }
        #endregion
        #region 可点击

        public virtual bool isHitAble()
        {
            // Every unit is clickable unless a subclass says otherwise.
            return true;
        }

        #endregion

        #region  Get方法
        public bool AddUnitTrigger(int id)
        {
            return base.addTrigger(id);
        }
        public InstanceUnit getOneAliace()
        {
            // Returns a random ally or this unit: with 3 allies, r ranges 0 to 3, and r = 3
            // returns this unit, a 1 in 4 chance. With no allies it always returns this unit.
            int num = mHateSystem.GetAllianceUnitList().Count;
            if (num > 0)
            {
                int r = random.Next(num + 1);
                if (r < num)
                {
                    return mHateSystem.GetAllianceUnitList()[r];
                }
            }
            return this;
        }

        public bool IsNormalSkill(int id)
        {
            // With Lua functions off, every skill counts as normal, so ActiveSkillsTrigger always
            // launches directly and never looks for a script.
            if (!XSGTestHelper.GetInstance().UseLuaFunction)
            {
                return true;
            }
            if (normalSkillList.Contains(id))
            {
                return true;
            }
            return false;
        }


        public void ChangeLaunchSkillInterval(int interval)
        {
            // Intervals of zero or less are logged and raised to 1 ms.
            if (interval <= 0)
            {
                if (XSGLogger.LogEnable)
                {
                    XSGLogger.GetInstance().Log("警告，技能间隔不应小于 0 ");
                }
                interval = 1;
            }
            // ChangeTiming returns the interval object to use from now on, which is stored over
            // the old one.
            attackInterval = attackInterval.ChangeTiming(interval);
        }
        #endregion
        #region 接口
        public List<XSangoUnit> GetEnemyList()
        {
            return mHateSystem.GetEnemyUnitList();
        }
        public List<XSangoUnit> GetAllianceList()
        {
            return mHateSystem.GetAllianceUnitList();
        }
        #endregion

        /// <summary>
        /// 覆盖模板技能，策略性变身
        /// </summary>
        public Dictionary<int, int> awakeReplaceSkillDic = new Dictionary<int, int>();

        public void UpdateHateSystemTarget()
        {
            // Asks the hate system to refresh its target in real time.
            mHateSystem.setRealTimeFresh(true);
        }

        #region 技能发动检测工具 
        /// <summary>
        /// Decides whether st may be cast now. Taunt is checked against the current skill, not st,
        /// and the taunter is returned through target. Silence blocks every skill, and NOPOWER
        /// blocks physical skills that are not normal skills.
        /// </summary>
        private bool CanLaunchSkill(SkillTemplate st, ref InstanceUnit target)
        {
            // Any taunt target makes the check fail; callers such as ActiveSkillsTrigger then
            // attack the returned taunter with a normal skill.
            target = ScoffBuffCheck(currentSkill);
            if (target != null)
            {//是嘲讽目标，无法释放技能
                return false;
            }
            if (mVirtual.hasSilenceBuff)
            {//封技状态
                return false;
            }
            if (GetVirtual().hasNOPOWERBuff)
            {//破魔状态
                if ((st.Properties as XSangoSkillProperties).SkillProp == XSangoAttackProperties.XSangoAttackPropType.PHYSICAL)
                {//物理
                    if (!((st.Properties as XSangoSkillProperties).SkillType == XSangoSkillType.NormalSkill))
                        return false;
                }
            }
            return true;
        }




        private InstanceUnit ScoffBuffCheck(SkillTemplate currentSkill)
        {
            // Returns null when not taunted. When taunted, it returns the taunter, or the hated
            // target if the taunter is gone or inactive.
            InstanceUnit u = null;
            if (GetVirtual().hasSCOFFBuff)
            {//被嘲讽了
                var scoffBuff = GetVirtual().GetScoffBuff();
                if (scoffBuff != null)//嘲讽者可能会死亡，此时索引到仇恨目标上
                {
                    if (scoffBuff.mSender != null)
                    {
                        u = scoffBuff.mSender.mUnit;
                        if (u == null || !u.IsActive)
                        {
                            u = mHateSystem.GetHated();
                        }
                    }
                }
            }
            return u;
        }


        /// <summary>
        /// 禁用敌方女性的被动技能
        /// </summary>
        public void DeactiveEnemyFemalePassiveSkill()
        {
            // Force 0 switches off the enemy side's flag and any other force switches off ours, so
            // the call always affects the opposing side.
            if (Force == 0)
            {
                XSGScene.CanEnemyFemalePassiveSkill = false;
            }
            else
            {
                XSGScene.CanOurFemalePassiveSkill = false;
            }
        }
        /// <summary>
        /// 恢复禁用敌方女性的被动技能
        /// </summary>
        public void ActiveEnemyFemalePassiveSkill()
        {
            // Mirrors the disable call, restoring the opposing side's flag.
            if (Force == 0)
            {
                XSGScene.CanEnemyFemalePassiveSkill = true;
            }
            else
            {
                XSGScene.CanOurFemalePassiveSkill = true;
            }
        }

        /// <summary>
        /// 能否触发女性被动技能
        /// </summary>
        /// <returns></returns>
        public bool CanFemaleActivePassiveSkill()
        {
            // The flags matter only in the guard scene; everywhere else female passives are always
            // allowed.
            if (XSGScene.IsInGuard)
            {
                if (Force == 0)
                {
                    return XSGScene.CanOurFemalePassiveSkill;
                }
                else
                {
                    return XSGScene.CanEnemyFemalePassiveSkill;
                }
            }
            return true;
        }

        #region 杂项系统协同
        /// <summary>
        /// Set by every PassiveSkillTrigger call that gets past the Lua check, and read by
        /// OnXSangoUnitUpdate to fire passives once on entering the guard scene.
        /// </summary>
        private bool isRescueActivePassive = false;
        /// <summary>
        /// Runs the PST_&lt;id&gt; Lua function of each passive skill with the virtual unit and ID.
        /// A missing chunk ends the loop for the remaining passives, while an exception is logged
        /// and the loop continues with the next one.
        /// </summary>
        protected virtual void PassiveSkillTrigger()
        {
            if (!XSGTestHelper.GetInstance().UseLuaFunction)
            {
                return;
            }
            // The flag is set before the empty-list check, so a unit without passives also counts
            // as having fired them.
            isRescueActivePassive = true;
            if (passiveSkillList == null || passiveSkillList.Count == 0)
            {
                return;
            }
            int size = passiveSkillList.Count;
            int templateID = 0;
            for (int i = 0; i < size; ++i)
            {
                templateID = passiveSkillList[i];
                try
                {
                    ILuaState lua = LuaFactory.Instance.Load(templateID.ToString());
                    if (lua == null)
                    {
                        return;
                    }
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("被动技能 id = " + templateID + "触发");
                    }
                    lua.GetFunction("PST_" + templateID.ToString()).Call(mVirtual, templateID);
                }

                catch (Exception e)
                {
                    XSGLogger.GetInstance().Log("被动技能 id = " + templateID + " 触发出错：" + e.ToString());
                }
            }


        }


        private bool isDeactivePassiveSkill = false;
        public void ActivePassiveSkill()
        {
            // Works only after DeactivePassiveSkill has set the flag, so an unpaired call does
            // nothing; the flag is cleared before the Lua check.
            if (!isDeactivePassiveSkill) return;
            isDeactivePassiveSkill = false;

            if (!XSGTestHelper.GetInstance().UseLuaFunction)
            {
                return;
            }
            if (passiveSkillList == null || passiveSkillList.Count == 0)
            {
                return;
            }
            int size = passiveSkillList.Count;
            int templateID = 0;
            for (int i = 0; i < size; ++i)
            {
                templateID = passiveSkillList[i];
                try
                {
                    ILuaState lua = LuaFactory.Instance.Load(templateID.ToString());
                    if (lua == null)
                    {
                        return;
                    }
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("被动技能 id = " + templateID + "触发");
                    }
                    // Re-activation calls PSTA_<id>, separate from the first trigger's PST_<id>.
                    lua.GetFunction("PSTA_" + templateID.ToString()).Call(mVirtual, templateID);
                }

                catch (Exception e)
                {
                    XSGLogger.GetInstance().Log("被动技能 id = " + templateID + " 触发出错：" + e.ToString());
                }
            }
        }
        public void DeactivePassiveSkill()
        {
            if (!XSGTestHelper.GetInstance().UseLuaFunction)
            {
                return;
            }
            if (passiveSkillList == null || passiveSkillList.Count == 0)
            {
                return;
            }
            // The deactivated flag is set only when Lua is enabled and passives exist, so
            // ActivePassiveSkill responds only to a deactivation that actually ran.
            isDeactivePassiveSkill = true;
            int size = passiveSkillList.Count;
            int templateID = 0;
            for (int i = 0; i < size; ++i)
            {
                templateID = passiveSkillList[i];
                try
                {
                    ILuaState lua = LuaFactory.Instance.Load(templateID.ToString());
                    if (lua == null)
                    {
                        return;
                    }
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("被动技能 id = " + templateID + "禁用");
                    }
                    // Calls PSTD_<id> for each passive; failures are logged as errors, unlike the
                    // trigger paths.
                    lua.GetFunction("PSTD_" + templateID.ToString()).Call(mVirtual, templateID);
                }

                catch (Exception e)
                {
                    XSGLogger.GetInstance().LogError("被动技能 id = " + templateID + " 禁用出错：" + e.ToString());
                }
            }

        }

        public void DelayDeactivePassiveSkill(int delayFrame)
        {
            // Runs the deactivation after the given number of frames on the unit's frame queue,
            // which ticks only while the unit is not paused.
            frameTaskQueue.AddFrameTask(delayFrame, delegate ()
            {
                DeactivePassiveSkill();
            });
        }
        /// <summary>
        /// Calls CPST_&lt;id&gt; or the named function in the Lua chunk of the ID. Without extra
        /// arguments it passes the virtual unit and ID; with arguments it passes only those
        /// arguments.
        /// </summary>
        public void ConditionPassiveSkillTrigger(int id, string funcName = "", params object[] args)
        {
            if (!XSGTestHelper.GetInstance().UseLuaFunction)
            {
                return;
            }
            try
            {
                ILuaState lua = LuaFactory.Instance.Load(id.ToString());
                if (lua == null)
                {
                    return;
                }
                if (XSGLogger.LogEnable)
                {
                    XSGLogger.GetInstance().Log("条件被动技能 id = " + id + " 触发 函数名" + (funcName == "" ? ("CPST_" + id) : funcName));
                }
                if (args == null || args.Length == 0)
                {
                    lua.GetFunction(string.IsNullOrEmpty(funcName) ? ("CPST_" + id.ToString()) : funcName).Call(mVirtual, id);
                }
                else
                {
                    lua.GetFunction(string.IsNullOrEmpty(funcName) ? ("CPST_" + id.ToString()) : funcName).Call(args);
                }
            }

            catch (Exception e)
            {
                XSGLogger.GetInstance().Log("条件被动技能 id = " + id + " 触发出错：" + e.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Runs one guard action. A skill that cannot be cast and is not normal is swapped for a
        /// random normal skill, remembering it as edgeOutSkill. Normal skills are launched directly
        /// at the taunter or hated target. Other skills go to the OAST_&lt;id&gt; Lua function,
        /// with a direct launch as the fallback.
        /// </summary>
        public void ActiveSkillsTrigger(int id, StateGuard stateGuard)
        {
            InstanceUnit target = null;
            // With Lua off every skill is normal, so this swap never happens then.
            if (!CanLaunchSkill(currentSkill, ref target)
                        && !IsNormalSkill(currentSkill.ID)
                        )
            {//不能释放技能，强制放一个普通技能
                edgeOutSkill = currentSkill;
                currentSkill = getNormalSkill();
                SendValidateSkillLaunch(XSGValidateSkill.Skill.Normal);
            }
            // After a swap the script path is skipped, because the replacement is a normal skill.
            if (currentSkill != null && IsNormalSkill(currentSkill.ID))
            {
                if (target == null)
                {
                    target = mHateSystem.GetHated();
                }
                stateGuard.UnitLaunchSkill(target);
            }
            else
            {
                try
                {
                    ILuaState lua = LuaFactory.Instance.Load(id.ToString());
                    // Without a script chunk the skill is launched directly at the hated target.
                    if (lua == null)
                    {
                        target = mHateSystem.GetHated();
                        stateGuard.UnitLaunchSkill(target);

                        return;
                    }
                    // The script receives this unit and the guard state, and is expected to call
                    // UnitLaunchSkill on the state itself.
                    lua.GetFunction("OAST_" + id.ToString()).Call(this, stateGuard);
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("释放技能id = " + id);
                    }
                }
                catch (Exception e)
                {
                    XSGLogger.GetInstance().Log("释放技能出错 id =  " + id + " | " + e.ToString());
                    // A script error falls back to a direct launch at the hated target, so the
                    // tick still acts.
                    target = mHateSystem.GetHated();
                    stateGuard.UnitLaunchSkill(target);
                }
            }
        }
        #endregion

        #region  大招发动检测工具 
        public SkillTemplate getBigSkill()
        {
            if (bigSkillList.Count <= 0)
                return null;
            // Each call may pick a different big skill, so the range check and the actual launch
            // can use different big skills.
            int index = random.Next(bigSkillList.Count); // random between 0 and size-1
            return getSkill(bigSkillList[index]);
        }

        public bool BuffCanLaunchBigSkill
        {
            get
            {
                // Silence is the only buff checked here; the other buffs are checked in
                // CanLaunchSkill.
                if (mVirtual.hasSilenceBuff)
                {
                    return false;
                }
                return true;
            }
        }

        public bool MPCanLaunchBigSkill
        {
            get
            {
                // Requires the full mirrored MPMax: 99 of 100 fails, 100 passes.
                return CurrentMP >= GetVirtual().mMirrorProp.MPMax;
            }
        }
        /// <summary>
        /// Besides checking, this switches currentSkill to a random big skill and remembers the old
        /// one as edgeOutSkill, unless a big skill is already current. It returns true in both
        /// cases.
        /// </summary>
        private bool CanLaunchBigSkill()
        {
            if (MPCanLaunchBigSkill && BuffCanLaunchBigSkill)
            {
                SkillTemplate st = getBigSkill();
                InstanceUnit u = null;
                if (st != null && CanLaunchSkill(st, ref u))
                {
                    // The current skill is kept when it is already big, so repeated ticks do not
                    // replace one big skill with another.
                    if (currentSkill == null || !IsBigSkill(currentSkill.ID))
                    {
                        edgeOutSkill = currentSkill;
                        currentSkill = st;
                        SendValidateSkillLaunch(XSGValidateSkill.Skill.Big);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Drives the "can launch" UI flag: it needs an active, living unit free of stun, taunt,
        /// NOCONTROL and silence, with enemies and a big skill in range. It returns false while the
        /// current skill is itself big.
        /// </summary>
        public bool CanLaunchSkill()
        {
            if (IsActive
                && !base.IsDead
                && !GetVirtual().hasStunBuff
                && !GetVirtual().hasSCOFFBuff
                && !GetVirtual().hasNOCONTROLBuff
                && !GetVirtual().hasSilenceBuff
                && GetEnemyList().Count > 0
                && CanLaunchBigSkillInRange()
                )
            {
                if (currentSkill != null && (currentSkill.Properties as XSangoSkillProperties).SkillType == XSangoSkillType.BigSkill)
                {//正起跳中不可继续放技能
                    return false;
                }
                return true;
            }
            return false;
        }
        private bool IsCanLaunchBigSkill()
        {
            if (IsActive
                && !base.IsDead
                && !mVirtual.hasStunBuff
                && !mVirtual.hasSCOFFBuff
                && !mVirtual.hasNOCONTROLBuff
                && !mVirtual.hasSilenceBuff
                && (GetEnemyList().Count) > 0
                )
            {
            }
            return false;
        }

        private bool CanLaunchBigSkillInRange()
        {
            // Picks a random big skill. A self-cast skill needs no target; any other skill needs
            // the last closest enemy, or the hated unit, within its AttackRange.
            if (MPCanLaunchBigSkill)
            {
                SkillTemplate st = getBigSkill();
                InstanceUnit u = null;
                if (st != null && CanLaunchSkill(st, ref u))
                {
                    if (st.ExpectTarget != SkillTemplate.CastTarget.SELF)
                    {
                        u = mHateSystem.GetLastClosestUnit();
                        if (u == null)
                        {
                            u = mHateSystem.GetHated();
                        }

                        if (u != null && CMath.includeRoundPoint(X, Y, st.AttackRange, u.X, u.Y))
                        {
                            return true;
                        }
                    }
                    else
                    {//没有索敌范围，无需再判定敌人位置
                        return true;
                    }

                }
            }
            return false;
        }
        #endregion
        #region  大招发动和取消大招
        /// <summary>
        /// Manual big-skill request: refused in auto mode or while a big skill is current.
        /// Otherwise it unpauses the unit, flags the request and forces a fresh StateGuard so the
        /// request is handled on the next guard tick.
        /// </summary>
        public bool LaunchBigSkill()
        {
            if (mAutoLaunchSkill || IsCurrentBigSkill)
            {
                return false;
            }
            if (CanLaunchBigSkillInRange())
            {
                // Unpausing first makes sure the guard state runs even if the unit was paused.
                Pause(false);
                mLaunchBigSkill = true;
                this.BlockSkillState(new StateGuard(this));
                return true;
            }
            return false;
        }

        private void CancelBigSkill()
        {
            // A current big skill is replaced by the next queued or displaced skill; a normal
            // current skill is left alone.
            if (IsCurrentBigSkill)
            {
                getNextQueueSkill();
            }
        }


        #endregion
        #region 脚本功能拓展

        public XSGLuaSkillData CreateXSGLuaSkillData()
        {
            // Factory for Lua scripts; the data takes effect only after SetXSGLuaSkillData and a
            // matching intercept hook.
            return new XSGLuaSkillData();
        }

        public void SetXSGLuaSkillData(XSGLuaSkillData data)
        {
            // Holds one pending Lua data object. ParseExtraSkill or TrySummonUnit reads it
            // according to its intercept type.
            mXSGLuaSkillData = data;
        }

        public bool TryLaunchSkill(CommonAI.Zone.SkillTemplate skill)
        {
            // Always allows the launch.
            return true;
        }
        public void ParseExtraSkill()
        {
            // Runs only for data with the eTryLaunchSkill intercept; the data is disposed and
            // cleared afterwards, even when parsing throws, so each object is used for one launch.
            if (mXSGLuaSkillData == null || mXSGLuaSkillData.interceptType != XSGLuaSkillData.InterceptType.eTryLaunchSkill)
            {
                return;
            }
            try
            {
                ParseXSGLuaSkillData(currentSkill, mXSGLuaSkillData);
            }
            catch (Exception e)
            {
                XSGLogger.GetInstance().LogError(currentSkill.TemplateID + " 技能ParseExtraSkill出错: " + e.ToString());
            }
            mXSGLuaSkillData.Dispose();
            mXSGLuaSkillData = null;
        }

        public virtual bool TryAddBuff(InstanceUnit owner, InstanceUnit sender, ref CommonAI.Zone.BuffTemplate buff)
        {
            // Buff admission is decided by the virtual unit.
            return mVirtual.CanAddBuff(buff);
        }




        /// <summary>
        /// True while a summon batch from Lua data is in progress; the first summon of a batch
        /// kills the previous summons.
        /// </summary>
        private bool isStartSummonCount = false;
        /// <summary>
        /// Batch size taken from the data's maxCount.
        /// </summary>
        private int addSummonCount = 0;
        /// <summary>
        /// Summons made so far in the current batch.
        /// </summary>
        private int addedSummonCount = 0;
        /// <summary>
        /// Taken from the data at the start of a batch; while true, DetectSummonTogetherDead kills
        /// all summons as soon as one of them is inactive.
        /// </summary>
        private bool isTogetherDead = false;

        /// <summary>
        /// Without eTrySummonUnit data the summon proceeds unchanged. With such data the summon
        /// info is replaced by a clone of the target info and linked to its owner, and batch
        /// counting runs. For maxCount 3, the first call kills the old summons and the third ends
        /// the batch.
        /// </summary>
        public virtual bool TrySummonUnit(InstanceUnit owner, SummonUnit summon, ref CommonAI.Zone.UnitInfo summonUnit, ref string name)
        {
            if (mXSGLuaSkillData == null || mXSGLuaSkillData.interceptType != XSGLuaSkillData.InterceptType.eTrySummonUnit)
            {
                return true;
            }
            try
            {
                if (owner != null && owner.IsActive && (summonUnit) != null && mXSGLuaSkillData.targetInfo != null)
                {
                    // The clone means the data's target info is not changed when the summoner is
                    // set on it.
                    summonUnit = mXSGLuaSkillData.targetInfo.Clone() as CommonAI.Zone.UnitInfo;
                    if ( !isStartSummonCount )
                    {
                        KillAllSummonUnit();
                        isStartSummonCount = true;
                        addSummonCount = mXSGLuaSkillData.maxCount;
                        addedSummonCount = 0;
                        isTogetherDead = mXSGLuaSkillData.isTogetherDead;
                    }

                    if (owner is XSangoUnit ownerUnit)
                    {
                        (summonUnit.Properties as XSangoUnitProperties).Summoner= ownerUnit;
                    }
                    ++addedSummonCount;
                    // When the batch reaches maxCount the counters reset, so the next summon
                    // starts a new batch and clears the old summons again.
                    if (addedSummonCount >= addSummonCount)
                    {
                        isStartSummonCount = false;
                        addSummonCount = 0;
                        addedSummonCount = 0;
                    }
                }
                else if( owner != null && owner.IsActive)
                {//XSGLuaSkillData不成功，
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().LogError("TrySummonUnit 失败: summonUnit 或 XSGLuaSkillData.UnitInfo = null ");
                    }
                    return false;
                }
                

            }
            catch (Exception e)
            {
                // Exceptions are logged and the summon still goes ahead with true.
                XSGLogger.GetInstance().Log(Info.Name+ " TrySummonUnit出错: " + e.ToString());
            }
            return true;
        }



        public void DetectSummonTogetherDead()
        {
            // isTogetherDead keeps the value of the last batch start, so the rule stays on for
            // later summons too.
            if (isTogetherDead)
            {
                // One inactive summon is enough to kill every summon in the list.
                bool hasDead =  mSummonList.Exists( delegate(XSangoUnit unit){ return !unit.IsActive; } );
                if (hasDead)
                {
                    KillAllSummonUnit();
                }
            }
                
        }

        private void ParseXSGLuaSkillData(SkillTemplate skill, XSGLuaSkillData skillData)
        {
            
            // Only the spell component type does work; skill and buff types are accepted without
            // effect.
            switch (skillData.useCompmentType)
            {
                case XSGLuaSkillData.CompmentType.eSkill:
                    break;
                case XSGLuaSkillData.CompmentType.eSpell:
                    UseSpell(skill, skillData);
                    break;
                case XSGLuaSkillData.CompmentType.eBuff:
                    break;
            }
        }



        
        private void UseSpell(SkillTemplate skill, XSGLuaSkillData skillData)
        {
            // Only the queued multi-spell mode launches anything; the same-time mode does nothing.
            switch (skillData.attckMode)
            {
                case XSGLuaSkillData.AttackMode.MultipleSpellQueue:
                    LaunchTimingSpell(skillData);
                    break;
                case XSGLuaSkillData.AttackMode.MultipleSpeelSameTime:
                    break;
            }
        }
        /// <summary>
        /// 按时间间隔连续向目标列表发射法术
        /// </summary>
        /// <param name="skillData">法术ID、首次发射延迟、每次发射延迟、发射数目与目标列表</param>
        /// <returns></returns>
        public bool LaunchTimingSpell(XSGLuaSkillData skillData)
        {
            // Schedules attackTimes launches on this unit's time queue: with firstDelay 200 and
            // delay 100, three launches fire at 200, 300 and 400 ms. Targets are cycled through a
            // shared index, so two targets receive the first, the second, then the first again.
            int firstDelay = skillData.firstDelayTime;
            int delay = skillData.delayTime;

            int spellID = skillData.templateID;

            int timesToLaunch = skillData.attackTimes;
            List<XSangoUnit> targetList = skillData.targetList;
            SpellTemplate spell = Templates.getSpell(spellID);
            // A missing spell or empty target list schedules nothing, but still returns true.
            if (spell == null || targetList == null || targetList.Count == 0)
            {
                return true;
            }
            Vector2 vect = null;
            LaunchSpell ls = null;
            int k = 0;
            for (int i = 0; i < timesToLaunch; ++i)
            {
                AddTimeDelayMS(firstDelay, delegate (TimeTaskMS task)
                {
                    // Each launch re-checks death, stun and silence when it fires, so launches
                    // scheduled before a stun are skipped.
                    if (isBlockedSkill) return;
                    XSGLogger.GetInstance().Log("hasStunBuff = " + GetVirtual().hasStunBuff);
                    if (targetList.Count == 0) return;
                    // The shared index wraps to 0 once it reaches the list length, which is read
                    // at fire time because the list may have shrunk.
                    if (k >= targetList.Count)
                    {
                        k = 0;
                    }
                    ls = new LaunchSpell();
                    ls.FromUnitBody = skillData.FromBodyLaunch;
                    // The position type is converted through a byte before being cast to the
                    // spell's enum.
                    ls.PType = (LaunchSpell.PosType)(byte)skillData.PType;//改为8位数据。为了支持pb 
                    ls.Angle = skillData.Angle;
                    ls.StartAngle = skillData.StartAngle;
                    // Height and radius are copied only for launches that do not start from the
                    // unit body.
                    if (!ls.FromUnitBody)
                    {
                        ls.LaunchSpellHeight = skillData.LaunchSpellHeight;
                        ls.LaunchSpellRadius = skillData.LaunchSpellRadius;
                    }
                    ls.SpellID = spellID;
                    vect = new Vector2(targetList[k].X, targetList[k].Y);
                    // Facing is turned toward the target only for the spell launch and restored
                    // afterwards.
                    float dir = Direction;
                    Direction = MathVector.getDegree(targetList[k].X - X, targetList[k].Y - Y);
                    Parent.unitLaunchSpell(this, ls, X, Y, targetList[k].ID, vect);

                    Direction = dir;
                    ++k;
                });
                firstDelay += delay;
            }
            return true;
        }


        private bool isBlockedSkill
        {
            get
            {
                // Death, the virtual stun flag or silence each block timed spell launches.
                return (base.IsDead) || (GetVirtual().hasStunBuff) || (mVirtual.hasSilenceBuff);
            }
        }

        #endregion
        #region 脚本
        /// <summary>
        /// 尝试发动技能
        /// </summary>
        public bool IsCanLaunchSkill()
        {
            // Needs a hated target that is not in StateBackEscape; retreating enemies are not
            // attacked.
            InstanceUnit target = mHateSystem.GetHated();

            if (target != null && !(target.CurrentState is StateBackEscape))
            {                   

                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Scales the lifetime of buffs that allow it by the mirrored ChangeBuffLifetime, where
        /// 10000 means unchanged: 5000 ms at 12000 becomes 6000 ms. Results of zero or less become
        /// 1 ms, and permanent buffs are not scaled.
        /// </summary>
        public bool AddBuff(BuffTemplate buff, InstanceUnit sender, bool isLiveForever = false)
        {
            if (!isLiveForever)
            {
                XSangoBuffProperties buffProps = buff.Properties as XSangoBuffProperties;
                var unitProp = GetVirtual().mMirrorProp;
                if (buffProps.IsChangeLifetime && unitProp.ChangeBuffLifetime != 10000 && unitProp.ChangeBuffLifetime > 0)
                {
                    // The multiplication runs in long so large lifetimes times the factor do not
                    // overflow int before the division.
                    int calcedLifeTime = (int)((long)buff.LifeTimeMS * unitProp.ChangeBuffLifetime / 10000);

                    // The passed template itself is changed, which is why the callers here pass
                    // clones.
                    buff.LifeTimeMS = calcedLifeTime > 0 ? calcedLifeTime : 1;
                }
            }
            return base.addBuff(buff, sender, isLiveForever);
        }

        /// <summary>
        /// Clones the buff template so the shared one stays unchanged, sets the effect value, and
        /// overrides the lifetime only when it is positive. Exceptions and unknown IDs return
        /// false.
        /// </summary>
        public bool AddUnitBuff(XSangoVirtualUnit attacker, int buffID, int lifeTime, int effectValue)
        {
            try
            {
                BuffTemplate buff = Templates.getBuff(buffID);
                if (buff != null)
                {
                    BuffTemplate clone = buff.Clone() as BuffTemplate;
                    XSangoBuffProperties props = clone.Properties as XSangoBuffProperties;
                    props.EffectValue = effectValue;
                    if (lifeTime > 0)
                    {
                        clone.LifeTimeMS = lifeTime;
                    }
                    return AddBuff(clone, attacker.mUnit);
                }
            }
            catch (Exception e)
            {
                XSGLogger.GetInstance().Log(e.ToString());
            }

            return false;
        }
        public bool AddDelayUnitBuff(XSangoVirtualUnit attacker, int buffID, int lifeTime, int effectValue, int delayTime)
        {
            // A delay of zero or less applies the buff at once through AddUnitBuff.
            if (delayTime <= 0)
            {
                return AddUnitBuff(attacker, buffID, lifeTime, effectValue);
            }
            BuffTemplate buff = Templates.getBuff(buffID);
            if (buff != null)
            {
                // The ID is checked now, but the buff is built when the zone timer fires. It
                // returns true on scheduling, and a unit dead by then gets nothing.
                Parent.AddTimeDelayMS(delayTime, delegate
                {
                    if (IsDead) return;
                    AddUnitBuff(attacker, buffID, lifeTime, effectValue);
                });
                return true;
            }
            return false;
        }

        public bool AddUnitDebuff(XSangoVirtualUnit attacker, int buffID, int lifeTime, int effectValue)
        {

            // Same as AddUnitBuff but marks the clone as a debuff; an unknown ID returns false
            // without a log.
            BuffTemplate buff = Templates.getBuff(buffID);
            if (buff != null)
            {
                BuffTemplate clone =  buff.Clone() as BuffTemplate;
                XSangoBuffProperties props = clone.Properties as XSangoBuffProperties;
                props.EffectValue = effectValue;
                props.IsDebuff = true;
                if (lifeTime > 0)
                {
                    clone.LifeTimeMS = lifeTime;
                }
                return AddBuff(clone, attacker.mUnit);
            }

            return false;
        }

        public bool AddUnitBuff(XSangoVirtualUnit attacker, int buffID, int lifeTime, int effectValue, int effectTimes, bool isFromMaster, bool isDebuff, bool isSuperPosition, bool IsDispelable, bool isHaloBuff)
        {
            // Full-control variant: every listed property is set on a clone before it is added
            // through AddBuff.
            BuffTemplate buff = Templates.getBuff(buffID);
            if (buff != null)
            {
                BuffTemplate clone = buff.Clone() as BuffTemplate;
                XSangoBuffProperties props = clone.Properties as XSangoBuffProperties;
                props.IsDispelable = IsDispelable;
                props.IsFromMaster = isFromMaster;
                props.IsSuperposition = isSuperPosition;
                props.EffectTimes = effectTimes;
                props.IsHaloBuff = isHaloBuff;
                props.IsDebuff = isDebuff;
                props.EffectValue = effectValue;
                if (lifeTime > 0)
                {
                    clone.LifeTimeMS = lifeTime;
                }
                return AddBuff(clone, attacker.mUnit);
            }
            return false;
        }
        public BuffTemplate CreateBuffByID(int buffID)
        {
            // Returns a clone callers can change freely, or null for an unknown ID.
            BuffTemplate buff = Templates.getBuff(buffID);
            if (buff != null)
            {
                buff = buff.Clone() as BuffTemplate;
            }

            return buff;
        }
        /// <summary>
        /// Pending frame-delayed buffs, each carrying its prepared clone; FreshDelayBuff counts
        /// them down and RemoveBuff drops matching entries.
        /// </summary>
        public List<BuffData> delayBuffDataList = new List<BuffData>();
        /// <summary>
        /// Prepares the clone and its properties at once and queues the data; an unknown ID is
        /// logged and nothing is queued.
        /// </summary>
        public void DelayAddBuff(BuffData buffData)
        {
            BuffTemplate buff = Templates.getBuff(buffData.buffID);
            if (buff != null)
            {
                buff = buff.Clone() as BuffTemplate;
                buffData.buffTemplate = buff;

                XSangoBuffProperties props = buff.Properties as XSangoBuffProperties;
                props.IsDispelable = buffData.IsDispelable;
                props.IsSuperposition = buffData.isSuperPosition;
                props.EffectTimes = buffData.effectTimes;
                props.IsHaloBuff = buffData.isHaloBuff;
                props.IsDebuff = buffData.isDebuff;
                props.EffectValue = buffData.effectValue;
                if (buffData.lifeTime > 0)
                {
                    buff.LifeTimeMS = buffData.lifeTime;
                }

                delayBuffDataList.Add(buffData);
            }
            else
            {
                XSGLogger.Instance.LogError("不存在buff模板ID="+ buffData.buffID);
            }
        }
        /// <summary>
        /// Called at the start of each unpaused unit update. An entry with delayFrame 3 counts down
        /// over two updates and is applied on the third, and the index steps back after each
        /// removal.
        /// </summary>
        public void FreshDelayBuff()
        {
            for (int i = 0; i < delayBuffDataList.Count; ++i)
            {
                BuffData data = delayBuffDataList[i];
                if (data.delayFrame <= 1)
                {
                    // The buff is added with the attacker's unit as sender, through AddBuff, so
                    // lifetime scaling applies now.
                    AddBuff(data.buffTemplate, data.attacker.mUnit);
                    delayBuffDataList.RemoveAt(i);
                    --i;
                }
                else
                {
                    data.delayFrame--;
                }
            }
        }

        public void DelayRemoveBuff(int buffTemplateID, int delayFrame)
        {
            // Removal runs after the given frames on the unit's frame queue.
            frameTaskQueue.AddFrameTask(delayFrame, delegate ()
            {
                RemoveBuff(buffTemplateID);
            });
        }
        public void RemoveBuff(int buffTemplateID)
        {
            // Pending delayed copies of the buff are dropped as well, so a queued buff cannot
            // appear after its removal.
            for (int i = 0; i < delayBuffDataList.Count; ++i)
            {
                BuffData data = delayBuffDataList[i];
                if (data.buffID == buffTemplateID)
                {
                    delayBuffDataList.RemoveAt(i);
                    --i;
                }
            }
            base.removeBuff(buffTemplateID);
        }


        public UnitTriggerTemplate CreateTriggerByID(int templateID)
        {
            // Returns a clone of the trigger template, or null for an unknown ID.
            UnitTriggerTemplate trigger = Templates.getUnitTrigger(templateID);
            if (trigger != null)
            {
                trigger = trigger.Clone() as UnitTriggerTemplate;
            }
            return trigger;
        }

        public UnitTriggers.AbstractTriggerEvent GetPropIndex(UnitTriggerTemplate trigger, int index)
        {
            // Returns the trigger event at the given index of the template's trigger list.
            return trigger.Triggers[index];
        }

        public bool AddTrigger(int templateID)
        {
            // Adds a fresh clone, so each unit gets its own trigger instance.
            UnitTriggerTemplate trigger = CreateTriggerByID(templateID);
            return base.addTrigger(trigger);
        }

        public bool AddTrigger(UnitTriggerTemplate trigger)
        {
            return base.addTrigger(trigger);
        }

        private void guard()
        {
            // Changes state directly, without BlockSkillState, so it does not cut a running skill
            // itself.
            changeState(new StateGuard(this));
        }

        private void BlockSkillState(State newState)
        {
            // A skill in progress is cut off at once and hands over to the new state. Stun is
            // cleared before the state is changed directly.
            if (CurrentState is InstanceUnit.StateSkill skillState)
            {
                skillState.block(newState);
            }
            else
            {
                if (CurrentState is InstanceUnit.StateStun)
                {
                    ClearStun();
                }
                changeState(newState);
            }
        }

        public virtual void ChangeToGuardState()
        {
            // A retreating unit never returns to guard through this call.
            if (xUnitState == XUnitState.BACK)
            {
                return;
            }
            // Restarting the cooldown lets a unit whose ally was hit react with a fresh interval.
            // Passives are also triggered before guard starts.
            attackInterval.Reset();//敌方战友被打后立刻攻击。
            PassiveSkillTrigger();
            guard();
        }

        #region 闪躲
        public void ChangeToFear(int fearMSTime, float fearMaxX,float fearMaxY, float fearMinDistance)
        {
            // The first flee point is picked before the new ranges are stored.
            RandomTarget();
            this.fearMSTime = fearMSTime;
            this.fearMaxX = fearMaxX;
            this.fearMaxY = fearMaxY;
            this.fearMinDistance = fearMinDistance;
        }

        public bool IsInFearState
        {
            get
            {
                // Fear lasts while time remains; FearMove subtracts one zone interval per update.
                return fearMSTime > 0;
            }
        }

        private bool IsCanFearMove
        {
            get
            {
                // No fear movement while stunned by buff or state, dead, or in game over or
                // go-next; the fear time still runs down.
                if ( mVirtual.hasStunBuff || IsStun || CurrentState is InstanceUnit.StateDead || (CurrentState is XSangoUnit.StateGameOver ) ||
                    CurrentState is XSangoUnit.StateGotoNext )
                {
                    return false;
                }
                // A damage state with movement speed of its own also blocks fear movement.
                if (CurrentState is InstanceUnit.StateDamage damageState && damageState.IsInMoveSpeed)
                    return false;
                return true;
            }
        }

        public void StopFear()
        {
            fearMSTime = 0;
        }
        /// <summary>
        /// One generator shared by all units, used for skill picks, ally picks and flee points.
        /// </summary>
        private static System.Random random = new System.Random();


        /// <summary>
        /// Default flee ranges, replaced by ChangeToFear.
        /// </summary>
        private float fearMaxX = 2f;
        private float fearMaxY = 1f; 
        private float fearMinDistance = 0.1f;
        /// <summary>
        /// Current flee point, reused and picked again on arrival or when blocked.
        /// </summary>
        private Vector2 targetPos = new Vector2();

        private void FearMove()
        {
            if(IsCanFearMove)
            {
                // A new point is chosen when the unit is closer to the current one than
                // fearMinDistance.
                if(CMath.getDistance(X, Y, targetPos.x, targetPos.y) < fearMinDistance)
                {
                    RandomTarget();
                }

                Direction = MathVector.getDegree(targetPos.X - X, targetPos.Y - Y);
                SendMove();
                // A blocked step also picks a new flee point for the next update.
                if (moveBypassTo(targetPos.x, targetPos.y, MoveSpeedSEC, Parent.UpdateIntervalMS).obj != null)
                {
                    RandomTarget();
                }

            }

            // The timer falls by the zone interval even when movement is blocked: 1000 ms at 50 ms
            // per update ends after 20 updates.
            fearMSTime -= Parent.UpdateIntervalMS;
        }
        private void RandomTarget()
        {
            // X offsets always point toward the force's own side: negative for force 0, positive
            // otherwise, scaled by a random fraction of fearMaxX.
            float offsetX = Force == 0 ? -fearMaxX : fearMaxX;
            offsetX *= (float)random.NextDouble();
            targetPos.x = X + offsetX;

            // The Y sign is random and the size a random fraction of fearMaxY.
            float offsetY = (float)random.NextDouble() < 0.5 ? -fearMaxY : fearMaxY;
            offsetY *= (float)random.NextDouble();
            targetPos.y = Y + offsetY;

            // Only the back edge is clamped on X, to 0.01 inside it; the forward side is left
            // open.
            if (Force == 0)
            {
                if (targetPos.x < XSGScene.InsideLeftX)
                {
                    targetPos.x = XSGScene.InsideLeftX + 0.01f;
                }
            }
            else
            {
                if (targetPos.x > XSGScene.InsideRightX)
                {
                    targetPos.x = XSGScene.InsideRightX - 0.01f;
                }
            }
            // Y is kept 0.01 inside the top and bottom edges.
            if (targetPos.y > XSGScene.InsideBottomY)
            {
                targetPos.y = XSGScene.InsideBottomY -0.01f;
            }else if (targetPos.y < XSGScene.InsideTopY)
            {
                targetPos.y = XSGScene.InsideTopY +0.01f;
            }
        }
        #endregion

        #region 1v1

        public void OnSoloOver(int remainHP)
        {
            // A positive remainder sets HP, reports it and then adds stage HP. Zero or less
            // removes rebirth, reports 0 HP and kills the unit.
            if (remainHP > 0)
            {
                set_current_hp(remainHP);
                SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Set, remainHP);
                AddStageHP();
            }
            else
            {
                GetVirtual().SetRebirthTimes(0, 0);
                SendRebirth();
                SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Set, 0);

                Kill();
            }
        }

        public void OnSoloAddMaxHP(int HP)
        {
            // Raises max HP and shows the gain, without changing current HP.
            MaxHP += HP;
            SendModifyHPEvent(HP);

        }

        public void OnSoloReduceHP(int HP)
        {
            // Lowers current HP by the amount and shows it as a negative number.
            CurrentHP -= HP;
            SendModifyHPEvent(-HP);
        }

        public void Kill(bool isFlyWords = true)
        {//解决非战斗过程强制某人阵亡所需的操作，不然残血会复活
            // The HP is zeroed on display first; fly words, when wanted, show the whole remaining
            // HP lost, and then the base kill runs with no attacker.
            SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Set, 0);
            if (isFlyWords)
            {
                SendModifyHPEvent(-CurrentHP);
            }
            kill(null);
        }

        #endregion

        #region 表现层 事件集
        /// <summary>
        /// 飘字提示，带'!'首位为型号
        /// </summary>
        /// <param name="content"></param>
        public void QueueXSGTipsEvent(string content)
        {
            // The command string is "event type,unit ID,content", queued on the zone rather than
            // on this unit.
            string str = ((int)ScriptCommandEvent.XSGScriptCommandEvent.XsgTipsEvent) + "," + ID + "," + content;
            CommonAI.Zone.ScriptCommandEvent evt = new CommonAI.Zone.ScriptCommandEvent(str);
            Parent.queueEvent(evt);
        }
        /// <summary>
        /// 飘数值 正+ 负-
        /// </summary>
        /// <param name="number"></param>
        public void QueueXSGFloatingNumberEvent(int number)
        {
            // Zero values send nothing; others go out as "type,ID,number".
            if (number == 0)
            {
                return;
            }
            string str = ((int)ScriptCommandEvent.XSGScriptCommandEvent.FloatingNumberEvent) + "," + ID + "," + number;
            CommonAI.Zone.ScriptCommandEvent evt = new CommonAI.Zone.ScriptCommandEvent(str);
            Parent.queueEvent(evt);
        }

        public void QueueXSGMPChangeEvent(int value)
        {
            // Zero changes are dropped; the signed value follows the type and ID.
            if (value == 0)
            {
                return;
            }
            string str = ((int)ScriptCommandEvent.XSGScriptCommandEvent.XSGMPChangeEvent) + "," + ID + "," + value;
            CommonAI.Zone.ScriptCommandEvent evt = new CommonAI.Zone.ScriptCommandEvent(str);
            Parent.queueEvent(evt);

        }

        public void QueueXSGATKSpeedChange(int value)
        {
            // Zero changes are dropped; the signed value follows the type and ID.
            if (value == 0)
            {
                return;
            }
            string str = ((int)ScriptCommandEvent.XSGScriptCommandEvent.XSGATKSpeedChange) + "," + ID + "," + value;
            CommonAI.Zone.ScriptCommandEvent evt = new CommonAI.Zone.ScriptCommandEvent(str);
            Parent.queueEvent(evt);

        }

        public void QueueXSGEvent(CommonAI.Zone.ZoneEvent evt)
        {
            // Passes any ready-made event to the zone queue.
            Parent.queueEvent(evt);
        }
        /*
         1,玩家ID ，提示内容
        XSGTipsEvent,飘字提示，带'!'首位为型号
        2,玩家ID ，
        FloatingNumberEvent,飘数值 正+ 负-
        3,玩家ID ，增减值
        XSGMPChangeEvent ,消耗金能
        4,玩家ID ，增减值
        XSGATKSpeedChange,变身为踩踏时的动画速度 与 放技能冷却。
         */
        #endregion
        #endregion

    }
}
#endregion
