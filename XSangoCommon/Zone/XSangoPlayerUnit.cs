/*
 * Player-controlled unit. Its view trigger files each other unit coming into view into the hate
 * system's alliance or enemy list by force. PlayerLaunchSkill runs a skill through a Lua script,
 * guarded by a re-entry lock. The script receives a PlayerStateGuard, through which it can fire
 * the current skill at a target.
 */
using System;
using CommonAI.Zone.Instance;
using CommonAI.Zone;
using CommonAI.RTS;
using XSangoCommon.Lua;
using CommonAI.Zone.Helper;
using XSangoCommon.Plugin;

namespace XSangoCommon.Zone
{
	public class XSangoPlayerUnit : XSangoUnit
	{

        /// <summary>
        /// Set during PlayerLaunchSkill; SetUnLock clears it on every return after it is set.
        /// </summary>
        bool isLock = false;
        public XSangoPlayerUnit(InstanceZone zone, UnitInfo info, string name, byte force, int level)
            : base(zone, info, name, force, level)
        {
        }

        #region protected
        protected override void OnXSangoUnitUpdate()
        {
            if (!isInit)
            {
                isInit = true;
            }
            // Passes the current position to the view trigger every update; units entering view
            // arrive through onObjectEnterView.
            mViewTrigger.onLookUpdate(this.Parent, this.X, this.Y);
        }
        protected override void OnAttackHandler(InstanceUnit obj, InstanceUnit target, int hp, CommonAI.Zone.Instance.Formula.AttackSource source)
        {
        }

        protected override void onUnitActivated(InstanceUnit unit)
        {
        }

        protected override void onStateChanged(InstanceUnit.State old_state, InstanceUnit.State state)
        {
        }
        #endregion

        #region public
        /// <summary>
        /// Objects that are not XSangoUnit are ignored; the Contains checks keep a unit from being
        /// listed twice.
        /// </summary>
        public override void onObjectEnterView(ViewTrigger src, InstanceZoneObject obj)
        {
            XSangoUnit xU = obj as XSangoUnit;
            if (xU == null )
            {
                return;
            }
            if (xU.Force == Force)
            {
                if (!mHateSystem.AllianceListContainUnit(xU))
                {
                    mHateSystem.AddAllianceUnit(xU);
                }
            }
            else
            {
                if (!mHateSystem.EnemyListContainUnit(xU))
                {
                    mHateSystem.AddEnemyUnit(xU);
                }
            }
        }

        /// <summary>
        /// Leaving view removes nothing; the unit stays listed until FreshHateList finds it
        /// inactive or RemoveEnemyUnit is called.
        /// </summary>
        public override void onObjectLeaveView(ViewTrigger src, InstanceZoneObject obj)
        {
        }

        /// <summary>
        /// Only other InstanceUnits pass; the unit itself is excluded by ID.
        /// </summary>
        public override bool select(ViewTrigger src, InstanceZoneObject obj)
        {
            if (obj is CommonAI.Zone.Instance.InstanceUnit)
            {
                if (obj.ID != this.ID)
                    return true;
                return false;
            }
            return false;
        }

        public override bool TryAddBuff(InstanceUnit owner, InstanceUnit sender, ref BuffTemplate buff)
        {
            return true;
        }

		public override void ChangeToGuardState()
		{
            
		}
        public bool PlayerLaunchSkill(int skillID)
        {
            // Refused while a skill state runs or another launch holds the lock.
            if ((this.CurrentState is CommonAI.Zone.Instance.InstanceUnit.StateSkill) || isLock)
            {
                return false;
            }
            mHateSystem.FreshHateList();
            isLock = true;
        

            SkillTemplate skill = getSkill(skillID);
            if (skill != null)
            {
                currentSkill = skill;

                try
				{
					// Skill 1001 loads script "1001" and calls its function "OAST_1001".
					ILuaState mlua = LuaFactory.Instance.Load(skillID + "");
                    if (mlua == null)
                    {
                        if (XSGLogger.LogEnable)
                        {
                            XSGLogger.GetInstance().Log("加载主公技脚本失败,脚本ID = " + skillID);
                        }
                        return SetUnLock(false);
                    }
                    mlua.GetFunction("OAST_" + skillID).Call(this, new PlayerStateGuard(this));
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("主公技能 = " + skillID + "触发");
                    }
                    return SetUnLock (true);
                }
                catch (Exception e)
				{
                    // Script exceptions are logged even when LogEnable is off, and the launch
                    // reports false.
                    XSGLogger.GetInstance().Log("主公技能脚本执行错误，id =  " + skillID + " | " + e.ToString() );
                    return SetUnLock(false);
                }

            }
            return SetUnLock(false);
		}

        private bool SetUnLock(bool v)
        {
            isLock = false;
            return v;
        }

        /// <summary>
        /// The script's handle has an onBlock that always returns false. UnitLaunchSkill fires
        /// currentSkill, which is set just before the script call, at the target's ID and position.
        /// </summary>
        public class PlayerStateGuard : InstanceUnit.State
        {
            readonly XSangoUnit xunit;

            public PlayerStateGuard(XSangoUnit x)
                : base(x)
            {
                xunit = x;
            }


            public override bool onBlock(InstanceUnit.State new_state)
            {
                return false;
            }

            protected override void onInit()
            {
            }

            protected override void onStart()
            {
            }

            protected override void onUpdate()
            {
            }

            protected override void onStop()
            {
            }

            public void UnitLaunchSkill(InstanceUnit target)
            {
                xunit.launchSkill(xunit.currentSkill.ID, new InstanceUnit.LaunchSkillParam(target.ID, new Vector2(target.X, target.Y), false, 0));
            }
		}

        #endregion
    }
}
