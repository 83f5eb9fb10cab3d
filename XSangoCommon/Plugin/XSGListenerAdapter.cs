/*
 * Links one general's passive skill to a single zone or unit event and triggers the skill through
 * ConditionPassiveSkillTrigger on the owner when that event passes its filters. AddListener stores
 * the type, skill, owner and zone and attaches one handler chosen by the type. RemoveListener
 * detaches that handler using the stored fields. The unit-based types read mOwner there, so it has
 * to run before Dispose clears the owner. SetEffectTimes limits triggers: -1 means unlimited, and
 * otherwise each trigger counts down until the listener removes itself.
 */
using System;
using CommonAI.Zone.Instance;
using XSangoCommon.Zone;

namespace XSangoCommon.Plugin
{
    public class XSGListenerAdapter
    {
        #region const define
        /// <summary>
        /// 支持的监听类型
        /// </summary>
        public enum ListenerType
        {
            None,                       //无作为
            OnUnitDead,                 //某单位死亡
            OnEnemyDead,                //敌方死亡
            OnAllianceDead,             //同盟死亡
            OnSelfUnitRebirth,          //复活事件
            OnRebirthBegion,			//再次复活开始事件
            OnFatalDeadHit,             //致命一击时
            OnRescueEnter,              //被武将救起时
        }
        #endregion
        #region private members
        private ListenerType mType = ListenerType.None;	//监听类型
        private XSangoVirtualUnit mOwner = null;			//当前监听的武将
        private InstanceZone mZone = null;					//监听的场景
        private int mSkillID = 0;							//技能ID
        /// <summary>
        /// -1 is the unlimited sentinel; any other value is the number of triggers left.
        /// </summary>
        private int effectTimes = -1;          //监听生效次数
        #endregion
        #region public members
        public int SkillID
        {
            get { return mSkillID; }
        }
        #endregion
        #region public methods
        public XSGListenerAdapter()
        {

        }

        /// <summary>
        /// Call this before the listener fires. Any value other than -1 still allows at least one
        /// trigger, because the count is decremented before it is checked; for example, 0 allows
        /// exactly one.
        /// </summary>
        public void SetEffectTimes(int times)
        {
            effectTimes = times;
        }

        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="Owner"></param>
        /// <param name="type"></param>
        /// <param name="skillID"></param>
        public void AddListener(InstanceZone zone, XSangoVirtualUnit Owner, ListenerType type, int skillID)
        {
            // On a null zone or owner, the call only logs and leaves earlier state unchanged. If
            // nothing was added before, a later RemoveListener returns early.
            if (zone == null || Owner == null)
            {
                XSGLogger.GetInstance().Log("XSGListenerAdapter WARNING! zone or Owner can not be null");
                return;
            }

            mType = type;
            mSkillID = skillID;
            mOwner = Owner;
            mZone = zone;
            // The three death types share OnUnitDeadHandler on the zone, which tells them apart by
            // mType. The other types hook the owner or its unit, and None subscribes to nothing.
            switch (mType)
            {
                case ListenerType.OnUnitDead:
                    {
                        zone.OnUnitDead += new InstanceZone.UnitDeadHandler(OnUnitDeadHandler);
                        break;
                    }
                case ListenerType.OnEnemyDead:
                    {
                        zone.OnUnitDead += new InstanceZone.UnitDeadHandler(OnUnitDeadHandler);
                        break;
                    }
                case ListenerType.OnAllianceDead:
                    {
                        zone.OnUnitDead += new InstanceZone.UnitDeadHandler(OnUnitDeadHandler);
                        break;
                    }
                case ListenerType.OnSelfUnitRebirth:
                    {
                        mOwner.mUnit.OnRebirth += new InstanceUnit.RebirthHandler(OnRebirthHandler);
                        break;
                    }
                case ListenerType.OnRebirthBegion:
                    {
                        mOwner.mUnit.OnDead += new InstanceUnit.DeadHandler(OnDeadHandler);
                        break;
                    }
                case ListenerType.OnFatalDeadHit:
                    {
                        mOwner.OnFatalDeadHit += new Action<XSangoVirtualUnit, Formula.AttackSource>(OnFatalDeadHit);
                        break;
                    }
                case ListenerType.OnRescueEnter:
                    {
                        mOwner.mUnit.OnRescueEnter += new Action<XSangoUnit>(OnRescueEnter);
                        break;
                    }
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        public void RemoveListener()
        {
            // Unsubscribes from the zone the listener was added to, even if the owner has left it
            // since.
            InstanceZone zone = this.mZone;
            if (zone == null)
                return;
            // Each removal builds a new delegate for the same method on this instance; it compares
            // equal to the one that was added, so -= finds and removes it.
            switch (mType)
            {
                case ListenerType.OnUnitDead:
                    {
                        zone.OnUnitDead -= new InstanceZone.UnitDeadHandler(OnUnitDeadHandler);
                        break;
                    }
                case ListenerType.OnAllianceDead:
                    {
                        zone.OnUnitDead -= new InstanceZone.UnitDeadHandler(OnUnitDeadHandler);
                        break;
                    }
                case ListenerType.OnEnemyDead:
                    {
                        zone.OnUnitDead -= new InstanceZone.UnitDeadHandler(OnUnitDeadHandler);
                        break;
                    }
                case ListenerType.OnSelfUnitRebirth:
                    {
                        mOwner.mUnit.OnRebirth -= new InstanceUnit.RebirthHandler(OnRebirthHandler);
                        break;
                    }
                case ListenerType.OnRebirthBegion:
                    {
                        mOwner.mUnit.OnDead -= new InstanceUnit.DeadHandler(OnDeadHandler);
                        break;
                    }
                case ListenerType.OnFatalDeadHit:
                    {
                        mOwner.OnFatalDeadHit -= new Action<XSangoVirtualUnit, Formula.AttackSource>(OnFatalDeadHit);
                        break;
                    }
                case ListenerType.OnRescueEnter:
                    {
                        mOwner.mUnit.OnRescueEnter -= new Action<XSangoUnit>(OnRescueEnter);
                        break;
                    }
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            mOwner = null;
        }

        #endregion
        #region private methods
        #region 监听回调
        /// <summary>
        /// 单位死亡
        /// </summary>
        private void OnUnitDeadHandler(InstanceZone zone, InstanceUnit obj, InstanceUnit attacker)
        {
            // Only XSangoUnit deaths count; summons and units whose template allows rebirth
            // (RebirthTimeMS > 0) are ignored.
            var unit = obj as XSangoUnit;
            if (unit == null)
                return;
            if (unit.isSummon || unit.Info.RebirthTimeMS > 0)//召唤单位死亡不算
                return;
            // OnEnemyDead skips same-force deaths and OnAllianceDead skips other-force deaths,
            // while OnUnitDead reacts to any eligible unit.
            switch (mType)
            {
                case ListenerType.OnEnemyDead:
                    {
                        if (unit.Force == mOwner.mUnit.Force) return;
                        break;
                    }
                case ListenerType.OnAllianceDead:
                    {
                        if (unit.Force != mOwner.mUnit.Force) return;
                        break;
                    }
            }
            // The skill triggers first and the count goes down second. If the count reaches zero,
            // the handler unsubscribes itself while the zone is still raising the event.
            this.mOwner.mUnit.ConditionPassiveSkillTrigger(mSkillID, string.Empty);
            CheckEffectTimes();
        }
        /// <summary>
        /// 单位复活
        /// </summary>
        private void OnRebirthHandler(InstanceUnit unit)
        {

            // Triggers the skill and sends a rebirth notice for the owner's unit each time it
            // revives; the unit argument is not read.
            this.mOwner.mUnit.ConditionPassiveSkillTrigger(mSkillID, string.Empty);
            this.mOwner.mUnit.SendRebirth();
            CheckEffectTimes();
        }

        public void OnFatalDeadHit(XSangoVirtualUnit attacker, Formula.AttackSource source)
        {
            // Passes the type name, owner, attacker and attack source so the triggered skill can
            // react to the fatal blow.
            this.mOwner.mUnit.ConditionPassiveSkillTrigger(mSkillID, mType.ToString(), mOwner, attacker, source);
            CheckEffectTimes();
        }

        public void OnRescueEnter(XSangoUnit unit)
        {
            // Passes the owner and the virtual wrapper of the event's unit.
            this.mOwner.mUnit.ConditionPassiveSkillTrigger(mSkillID, mType.ToString(), mOwner, unit.GetVirtual());
            CheckEffectTimes();
        }

        private void OnDeadHandler(InstanceUnit unit, InstanceUnit attacker)
        {
            var deadUnit = unit as XSangoUnit;
            if (deadUnit == null)
                return;
            // The filter is the reverse of OnUnitDeadHandler: only the death of a non-summon unit
            // that can rebirth (RebirthTimeMS > 0) triggers the skill.
            if (deadUnit.isSummon || deadUnit.Info.RebirthTimeMS <= 0)
                return;


            this.mOwner.mUnit.ConditionPassiveSkillTrigger(mSkillID, mType.ToString());
            CheckEffectTimes();
        }

        private void CheckEffectTimes()
        {
            // Example: after SetEffectTimes(2), the first trigger leaves 1 and the second leaves
            // 0, which removes the listener.
            if (effectTimes == -1)
                return;
            effectTimes--;
            if (effectTimes <= 0) RemoveListener();
        }
        #endregion
        #endregion
    }
}
