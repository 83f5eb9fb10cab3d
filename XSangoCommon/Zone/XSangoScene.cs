/*
 * Runs a two-sided battle on a stage centred on battleCenter, with force 0 placed left of centre
 * and any other force placed right. Units are spawned into nine-slot formation tables or rescue
 * rows, and InitData must run first because every boundary is an offset from its arguments. Update
 * drives a stage state machine: the Begin and ChangeTo methods set state and switch unit
 * behaviour, then the matching Fresh method polls each frame until it completes and fires
 * OnFormateReady or OnIntoNext. Each side's element balls are collected into lists, up to three
 * are auto-selected, and the selection is joined into a type string. Results for the client and
 * validator go out through queueEvent.
 */
using System;
using System.Collections.Generic;

using CommonAI.RTS;
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.Instance;
using CommonAI.Events.Player;
using CommonAI.Events.AOI;
using CommonAI.Events.AOI.Move;
using CommonAI.Events.Battle;
using CommonAI.Events.Command;
using CommonAI.Client;
using CommonAI.Client.State;
using CommonAI.Client.Scene;
using CommonAI.Zone.Instance.Script;
using CommonAI.Events;

using XSangoCommon.Plugin;

namespace XSangoCommon.Zone
{
	public class XSangoScene : EditorScene
	{
		private EditorTemplates editorTemplates;

		private const float DX = 2f;
		private const float DY = 5f;
		private const float OFFSET_X = 0.1f;
		private const float OFFSET = 0.05f;
		/// <summary>
		/// RESCUE_OFFSET_X insets rescue spawns from the inside edge, and RESCUE_DY is the spacing
		/// between rescue rows.
		/// </summary>
		private const float RESCUE_OFFSET_X = 0.5f;
		private const float RESCUE_DY = 1.8f;

		/// <summary>
		/// Update dispatches on this value each frame. The formation and goto-next flows set it
		/// back to DEFAULT when they finish.
		/// </summary>
		public StageState state;


		public delegate void FormateReady();
		public delegate void IntoNext();

		/// <summary>
		/// OnFormateReady fires when FreshFormate completes, and OnIntoNext fires when every force
		/// 0 unit reports DetectIntoNext; either may be left null.
		/// </summary>
		public FormateReady OnFormateReady;
		public IntoNext OnIntoNext;

		/// <summary>
		/// Stays at (15,10) unless InitData gets a non-null centre. Every Inside, Outside and
		/// formation position is measured from it.
		/// </summary>
		private Vector2 battleCenter = new Vector2(15, 10);

		public float offsetX = 10f;     //英雄中心线距离天空之城中轴线的距离；
		private float insideOffsetX = 108f;    //0在中心线，加减距离
		public float insideOffsetY = 6f;         //0在中心线，上下移动距离
		private float outsideOffsetX = 110f;    //场景以外距离中心线移动
		private float maxBodyWidth = 2.4f;
		private float sceneWidth = 18.4f;
		private float borderOffsetX = 9.2f;    //场景开始移动时距离中心的距离

        public bool IsOver = false;  
		

		/// <summary>
		/// The vertical clamp band is battleCenter.y ± insideOffsetY; with the defaults that is
		/// 10-6=4 for the top and 16 for the bottom.
		/// </summary>
		public float InsideTopY
		{
			get
			{
				return battleCenter.y - insideOffsetY;
			}
		}

		public float InsideBottomY
		{
			get
			{
				return battleCenter.y + insideOffsetY;
			}
		}

		/// <summary>
		/// Before InitData, insideOffsetX is 108, so the band is -93..123. After InitData with its
		/// defaults and centre 15, it is about 7.86..22.14.
		/// </summary>
		public float InsideLeftX
		{
			get
			{
				return battleCenter.x - insideOffsetX;
			}
		}

		public float InsideRightX
		{
			get
			{
				return battleCenter.x + insideOffsetX;
			}
		}

		private float BorderLeftX
		{
			get
			{
				return battleCenter.x - borderOffsetX;
			}
		}

		private float BorderRightX
		{
			get
			{
				return battleCenter.x + borderOffsetX;
			}
		}

		public float OutsideLeftX
		{
			get
			{
				return battleCenter.x - outsideOffsetX;
			}
		}

		public float OutsideRightX
		{
			get
			{
				return battleCenter.x + outsideOffsetX;
			}
		}


		/// <summary>
		/// Force 0 formation offsets, added to (center.x - offsetX, center.y). Slots 0-2 form the
		/// column nearest the centre, at x≈2, in rows y≈-5, 0, 5; slots 6-8 form the far column at
		/// x≈-2. With the default centre, slot 0 is (15-10+2.1, 10-5) = (7.1, 5).
		/// </summary>
		private Vector2[] F0_M9 = new Vector2[] {
            new Vector2(2.1f , -5), new Vector2(2.0f , 0), new Vector2(1.9f , 5),
            new Vector2(0.1f , -5.05f), new Vector2(0.0f , 0.05f), new Vector2(-0.1f , 5.05f),
            new Vector2(-1.9f , -4.95f), new Vector2(-2f , -0.05f), new Vector2(-2.1f , 4.95f)
        };


		/// <summary>
		/// Mirror of F0_M9 with x negated, added to center.x + offsetX, so slots 0-2 again face the
		/// centre. With the default centre, slot 0 is (15+10-2.1, 5) = (22.9, 5).
		/// </summary>
		private Vector2[] F1_M9 = new Vector2[] {
			new Vector2(-2.1f , -5), new Vector2(-2f , 0), new Vector2(-1.9f , 5),
			new Vector2(-0.1f , -5.05f), new Vector2(0.0f , 0.05f), new Vector2(0.1f , 4.95f),
			new Vector2(1.9f , -4.95f), new Vector2(2f , -0.05f), new Vector2(2.1f , 5.05f)
		};

		/// <summary>
		/// Four rescue rows at -3.6, -1.8, +1.8 and +3.6 around the centre Y, chosen by index % 4,
		/// so index 5 uses -1.8.
		/// </summary>
		private float[] RescueY = new float[]
		{
		    -2 * RESCUE_DY, -RESCUE_DY, RESCUE_DY, 2 * RESCUE_DY
		};


		public XSangoScene(InstanceZoneListener listener, SceneData data, TemplateManager templates) : base(templates, listener, data)
		{
		}

		//根据目标位置计算场景位置；
		private Vector2 GetFormatePosition(byte force, int index)
		{
            // Only slots 0..8 exist in the formation tables; any other index throws before a
            // lookup.
            if (index < 0 || index > 8)
            {
                throw (new Exception("九宫格布阵数组越界"));
            }
			// Any force other than 0 takes the right-hand table.
			if (force == 0)
			{
				return new Vector2(battleCenter.X - offsetX + F0_M9[index].x, battleCenter.Y + F0_M9[index].y);
			}
			else 
			{
				return new Vector2(battleCenter.X + offsetX + F1_M9[index].x, battleCenter.Y + F1_M9[index].y);
			}
		}

		/// <summary>
		/// Rescue units enter just inside their own side's edge: force 0 at InsideLeftX+0.5, any
		/// other force at InsideRightX-0.5.
		/// </summary>
		private Vector2 GetRescuePosition(byte force, int index)
		{
			Vector2 pos = new Vector2(0, 0);
			if (force == 0)
			{
				pos.X = InsideLeftX + RESCUE_OFFSET_X;
			}
			else 
			{
				pos.X = InsideRightX - RESCUE_OFFSET_X;
			}
			pos.Y = battleCenter.Y + RescueY[index %4];
			return pos;
		}


		/// <summary>
		/// Same rows as GetRescuePosition, but on the opposite side's edge, so the unit spawns
		/// behind the enemy line.
		/// </summary>
		public Vector2 GetLurkRescuePosition(byte force, int index) {
			Vector2 pos = new Vector2(0, 0);
			if (force == 0) {
				pos.X = InsideRightX - RESCUE_OFFSET_X;
			}
			else {
				pos.X = InsideLeftX + RESCUE_OFFSET_X;
			}
			pos.Y = battleCenter.Y + RescueY[index % 4];
			return pos;
		}

		/// <summary>
		/// 场景初始化
		/// 场景尺寸参数单位西游格 （display-size/2-偏移 再计算西游格）
		/// </summary>
        public void InitData(Vector2 battleCenter, 
			                float sceneWidth = 16.673246f, 
			                float exchangeRate = 1.203f, 
			                float maxBodyWidth = 2.4f)
        {
			// 初始化unit的模板数据
            editorTemplates = XSGFormulaHelper.DataRoot;

			// 初始化场景数据
			if (battleCenter != null)
            {
                this.battleCenter = battleCenter;
            }
            
			// Derived offsets below use the raw sceneWidth parameter, not the scaled field. With
			// the defaults, borderOffsetX = 16.673246*1.203/2 ≈ 10.03, insideOffsetX =
			// (16.673246-2.4)/2 ≈ 7.14, and outsideOffsetX ≈ 8.34+4.8 = 13.14.
			this.maxBodyWidth = maxBodyWidth;  //此变量表示 英雄中心点到身体边缘的最大距离 单位为像素
            // The field keeps the scaled width, used only for borderOffsetX; the other two offsets
            // use the unscaled parameter.
            this.sceneWidth = sceneWidth * exchangeRate;

            borderOffsetX = this.sceneWidth / 2f;   //场景宽度 * 画布宽度像素比
			insideOffsetX = (sceneWidth - maxBodyWidth) / 2f; //安全线宽度

			outsideOffsetX = (sceneWidth / 2f) + 2 * maxBodyWidth; //两个身位
        }


		/// <summary>
		/// Order matters here. The base update moves objects first, then escape requests are
		/// pushed, the clamp runs, the state-specific poll runs, and auto-selection and property
		/// validation go last. WAIT and DEFAULT do no polling.
		/// </summary>
		public override void Update(int intervalMS)
		{
			base.Update(intervalMS);
            freshChangeToEscapeState();
            CheckSceneBounds();

			switch (state)
			{
				case StageState.FORMATE: //战斗位置调整
					FreshFormate();
					break;
				case StageState.WAIT:
					break;
				case StageState.GOTO_NEXT:
					FreshGotoNext();
					break;
				case StageState.GAME_OVER:
					FreshGameOver();
					break;
				case StageState.GUARD:
					FreshFeatureOver();
					break;
			}
			FreshAutoSelect();
			TriggerValidateBaseProperty();
		}

		/// <summary>
		/// Runs on every XSangoUnit each frame, player units included.
		/// </summary>
		private void TriggerValidateBaseProperty()
		{
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit xUnit)
				{
					xUnit.TriggerValidatePropertyChange();
				}
					
			}
		}

		/// <summary>
		/// Set true only by FreshFormate completing or a direct SetSceneFightStart call. Escape,
		/// formation, goto-next and game-over all clear it, which stops the boundary clamp.
		/// </summary>
		private bool mSceneFightStart = false;

		bool isCanCheck = false;

		/// <summary>
		/// 边界检测
		/// </summary>
		private void CheckSceneBounds()
		{
			if (!mSceneFightStart)
			{
				return;
			}

			// Flips each call, so while fighting the clamp runs on every other Update.
			isCanCheck = !isCanCheck;
			if (!isCanCheck)
			{
				return;
			}

			foreach (InstanceZoneObject zoneObj in allObjs())
			{
				// Player units are never clamped. X and Y are corrected by separate setPos calls,
				// so a unit outside on both axes gets both corrections in one pass.
				if ((zoneObj is XSangoUnit) && !(zoneObj is XSangoPlayerUnit))
				{
					InstanceZoneObject u = zoneObj;
					if (u.X < InsideLeftX)
					{
						u.setPos(InsideLeftX, u.Y, false);
					}
					else if (u.X > InsideRightX)
					{
						u.setPos(InsideRightX, u.Y, false);
					}

					if (u.Y < InsideTopY)
					{
						u.setPos(u.X, InsideTopY, false);
					}
					else if (u.Y > InsideBottomY)
					{
						u.setPos(u.X, InsideBottomY, false);
					}
				}
			}
		}

		//增加XSango单位
		public XSangoUnit AddXSangoUnit(int templateID, int level, 
			                            byte force, int index,
			                            XSangoUnitProperties properties = null,
			                            bool isRescue = false,
			                            Vector2 targetPos = null)
		{
			// An unknown templateID gives null. The clone keeps per-unit property changes off the
			// shared template.
			UnitInfo info = Templates.getUnit(templateID)?.Clone() as UnitInfo;
			if (info == null && editorTemplates != null)
			{
				info = Templates.getUnit(templateID);
			}
			if (info != null)
			{
                if (properties != null)
                {
					info.Properties = properties;
                }

				// Force 0 faces 0 radians and the other side faces π, so the two sides face each
				// other.
				float direction = force == 0 ? 0f : (float)Math.PI;
				Vector2 pos;
				XSangoUnit xUnit;
				if (isRescue)
				{
					XSangoUnitProperties p = info.Properties as XSangoUnitProperties;
					// Rescue units whose properties have ExtraData1 == 2 and a nonzero ExtraData2
					// spawn at the lurk position on the enemy side.
					if (p.ExtraData1 == 2 && p.ExtraData2 != 0)
					{
						pos = GetLurkRescuePosition(force, index);
					}
					else
					{
						pos = GetRescuePosition(force, index);
					}
				}
				else
				{
					pos = GetFormatePosition(force, index);
				}
				xUnit = AddXSangoUnit(info, "", force, level, pos.x, pos.y, direction);

				// Only in WAIT state is a rescue unit walked in; otherwise it just appears at pos.
				// With no targetPos given, the line of allies decides where it stops.
				if (isRescue && state == StageState.WAIT)
				{
					if (targetPos == null)
					{
						targetPos = getRescueTargetPosition(xUnit);
					}
					xUnit.ChangeToStoryRescueEnter(targetPos); 
				}
				return xUnit;
			}
			return null;
		}

		/// <summary>
		/// Finds the frontmost ally: force 0 starts at InsideLeftX and takes the largest ally X,
		/// while the other force starts at InsideRightX and takes the smallest. The rescue unit is
		/// already in the scene, so it counts itself. For example, a force 0 rescue with no allies
		/// sits at InsideLeftX+0.5; that is below InsideLeftX+2, so 4 is added.
		/// </summary>
		private Vector2 getRescueTargetPosition(XSangoUnit rescueUnit)
		{
			float targetX = 0;
			if (rescueUnit.Force == 0)
			{
				targetX = InsideLeftX;
			}
			else
			{
				targetX = InsideRightX;
			}
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (isSameForceUnit(zoneObject, rescueUnit.Force))
				{
					if (rescueUnit.Force == 0)
					{
						if (zoneObject.X > targetX)
						{
							targetX = zoneObject.X;
						}
					}
					else
					{
						if (zoneObject.X < targetX)
						{
							targetX = zoneObject.X;
						}
					}
				}
			}

			if (targetX < InsideLeftX + 2)
			{
				targetX += 4;
			}
			return new Vector2(targetX, rescueUnit.Y);
		}


		private bool isSameForceUnit(InstanceZoneObject zoneObject, byte force)
		{
			if ((zoneObject is XSangoUnit) && !(zoneObject is XSangoPlayerUnit) && zoneObject.Force == force)
			{
				return true;
			}
			return false;
		}


        /// <summary>
        /// Returns null if AddUnit creates something that is not an XSangoUnit.
        /// </summary>
        private XSangoUnit AddXSangoUnit(UnitInfo info, string name, byte force, int level,float x, float y, float direction)
		{
			return AddUnit(info, name, force, level, x, y, direction) as XSangoUnit;
		}



		/// <summary>
		/// The master unit is placed at the battle centre with level 1 and facing 0. The result is
		/// null if the created unit is not an XSangoPlayerUnit.
		/// </summary>
		public XSangoPlayerUnit AddMasterUnit(int templateID, XSangoUnitProperties properties, byte force = 0)
		{
			UnitInfo info = Templates.getUnit(templateID)?.Clone() as UnitInfo;
            if (info == null && editorTemplates != null)
            {
                info = Templates.getUnit(templateID);
            }
			if (info != null)
			{
                if (properties != null)
                {
                    info.Properties = properties;
                }
				return AddXSangoUnit(info, "", force, 1, battleCenter.X, battleCenter.Y, 0f) as XSangoPlayerUnit;
			}
			return null;
		}

		public XSangoUnit GetXUnitByID(int ID)
		{
			return getUnit(ID) as XSangoUnit;
		}

		public void RemoveXSangoObject(int objID)
		{
		}



		#region 场景状态

		/// <summary>
		/// Checks run in this order: player units are never targets, and both sides must be
		/// XSangoUnits. Then the target must be attackable when whiplash_dead is set, or active
		/// otherwise, and must have entered the scene. A LAUNCHER target is always accepted. A
		/// source with the NOCONTROL buff follows the other branch, where only an ENEMY-type cast
		/// on a same-force unit with a different info.ID returns true, so real enemies are never
		/// chosen.
		/// </summary>
		public override bool IsAttackable(InstanceUnit src, InstanceUnit target, SkillTemplate.CastTarget expectTarget, bool whiplash_dead = false)
		{
			if (target is XSangoPlayerUnit)
				return false;
			XSangoUnit tgtUnit = target as XSangoUnit;
			XSangoUnit srcUnit = src as XSangoUnit;
			if (tgtUnit == null || srcUnit == null)
			{
				return false;
			}
			if (whiplash_dead)
				//被执行对象可不被选择。
			{
				if (!target.IsAttackable)
					return false;
			}
			else
			{
				if (!target.IsActive)
					return false;
			}
			
			if (!tgtUnit.HasEnterScene())
			{
				return false;
			}
				

			if (expectTarget == SkillTemplate.CastTarget.LAUNCHER)
			{
				return true;
			}

			if (!srcUnit.GetVirtual().hasNOCONTROLBuff)
			{
				switch (expectTarget)
				{
					case SkillTemplate.CastTarget.ENEMY:
						{
							return src.Force != target.Force;

						}
					case SkillTemplate.CastTarget.ALLY:
					case SkillTemplate.CastTarget.SUMMON:
						{
							return src.Force == target.Force;
						}
					case SkillTemplate.CastTarget.LAUNCHER:
						{
							return true;
						}
					case SkillTemplate.CastTarget.BLACK:
						{
							return false;
						}
					case SkillTemplate.CastTarget.SELF:
						{
							return src == target;
						}
				}
			}
			else 
			{
				//混乱, 只能攻击敌方非同名单位
				if (srcUnit.Force == tgtUnit.Force)
				{
					if (expectTarget == SkillTemplate.CastTarget.ENEMY)
					{
						if (src.info.ID == target.info.ID)
						{
							return false; //友军不攻击同名单位
						}
						return true; //is Enemy
					}
				}
				return false;
			}

			return false;
		}

		/// <summary>
		/// Each non-player summon first gets an HP-set-to-0 event, then is killed.
		/// </summary>
		public void KillAllSummonUnit()
		{
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit u && !(zoneObject is XSangoPlayerUnit))
				{
					if (u.isSummon)
					{
						u.SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Set, 0);
						u.kill(null);
					}
				}
			}
		}

		public void SetSceneFightStart(bool flag)
		{
			mSceneFightStart = flag;
		}

		#region 场景状态流程
		public bool IsInGuard
		{
			get
			{
				return state == StageState.GUARD;
			}
		}

		/// <summary>
		/// Every XSangoUnit switches, player units included. In GUARD, Update polls
		/// FreshFeatureOver.
		/// </summary>
		public void ChangeToGuardState()
		{
			state = StageState.GUARD;
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit xUnit)
				{
					xUnit.ChangeToGuardState(); //切换为StateGuard流程
				}
			}
		}

        /// <summary>
        /// The list is kept by reference; later Updates remove entries from it as units enter
        /// back-escape.
        /// </summary>
        public void BeginEscape(List<XSangoUnit> escapeXUnitList)
        {
            SetSceneFightStart(false);
            this.escapeXUnitList = escapeXUnitList;
        }

        private List<XSangoUnit> escapeXUnitList = null;
        /// <summary>
        /// Re-requests ChangeToBackEscapeState every frame until each unit reports
        /// IsInStateBackEscape or is null, then drops it. The i-- keeps the loop from skipping the
        /// element that shifts into slot i after RemoveAt.
        /// </summary>
        private void freshChangeToEscapeState()
        {
            if (escapeXUnitList==null||escapeXUnitList.Count == 0)
                return;
            for (int i = 0; i < escapeXUnitList.Count; i++)
            {
                XSangoUnit xUnit = escapeXUnitList[i];
                if (xUnit == null || xUnit.IsInStateBackEscape)
                {
                    escapeXUnitList.RemoveAt(i);
                    i--;
                    continue;
                }
                xUnit.ChangeToBackEscapeState();
            }
        }

        public void ChangeToWaitState()
		{
			state = StageState.WAIT; //切换为_WAIT状态
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit u)
				{
					u.ChangeToWaitState();
				}
			}
		}
		public void ChangeToSecKillState(XSangoUnit attackerUnit, XSangoUnit targetUnit, int delayKillMSTime)
		{
			attackerUnit.ChangeToSecKill(targetUnit, delayKillMSTime);
		}

		/// <summary>
		/// The first poll runs immediately, so a formation that is already in place completes
		/// within this call.
		/// </summary>
		public void BeginFormate()
		{
			SetSceneFightStart(false);
			state = StageState.FORMATE;
			FreshFormate();
		}

		/// <summary>
		/// Formation ends when every non-player unit is inside the X band, or when the front lines
		/// are at most 4 apart. For example, if force 0's front is at X 12 and the other side's
		/// front is at X 15, the gap is 3 and it ends even if a straggler is still outside. The
		/// force 0 front starts at 0 and the other side's at 20.
		/// </summary>
		public void FreshFormate()
        {
			bool allEnter = true;
			float minLeftX = 0;
			float maxRightX = 20;
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit xUnit && !(zoneObject is XSangoPlayerUnit))
				{
					// IsFormateReady is called before && so ChangeToFormate reaches every unit and
					// is not cut short once one fails.
					allEnter = IsFormateReady(xUnit) && allEnter;

					if (xUnit.Force == 0)
					{
						if (xUnit.X > minLeftX)
						{
							minLeftX = xUnit.X;
						}
					}
					else
					{
						if (xUnit.X < maxRightX)
						{
							maxRightX = xUnit.X;
						}
					}
				}
			}

			if (!allEnter)
			{
				if (maxRightX - minLeftX > 4)
				{
					return;
				}
			}

			state = StageState.DEFAULT;

			SetSceneFightStart(true);

            if (OnFormateReady != null)
            {
                OnFormateReady();
            }
		}

		/// <summary>
		/// Besides testing the strict X band, this reissues ChangeToFormate to the unit on every
		/// poll.
		/// </summary>
		private bool IsFormateReady(XSangoUnit xUnit)
		{
			bool isEnter = xUnit.X < InsideRightX && xUnit.X > InsideLeftX;
			xUnit.ChangeToFormate();
			return isEnter;
		}

		public void BeginGotoNext()
		{
			SetSceneFightStart(false);

			KillAllSummonUnit();

			state = StageState.GOTO_NEXT;
			FreshGotoNext();
		}

		/// <summary>
		/// Only force 0 non-player units are polled. With none present, the flow completes at once.
		/// </summary>
		public void FreshGotoNext()
		{
			bool allEnter = true;
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit xUnit && !(zoneObject is XSangoPlayerUnit))
				{
					if (xUnit.Force == 0)
					{
						// DetectIntoNext is evaluated before && so every force 0 unit is polled
						// each frame.
						allEnter = IsIntoNext(xUnit) && allEnter;
					}
				}
			}

			if (!allEnter)
			{

			}
			else
			{
				state = StageState.DEFAULT;

                if (OnIntoNext != null)
                {
                    OnIntoNext();
                }
			}
		}

		private bool IsIntoNext(XSangoUnit xUnit)
		{
			return xUnit.DetectIntoNext();
		}

		public void ChangeToGameOverState()
		{
			SetSceneFightStart(false);

			KillAllSummonUnit();

			state = StageState.GAME_OVER;
			FreshGameOver();
		}

		/// <summary>
		/// Units already in the game-over state are skipped, so repeated polling does not restart
		/// it.
		/// </summary>
		public void FreshGameOver()
		{
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit u && !(zoneObject is XSangoPlayerUnit))
				{
					if (!u.IsInStateGameOver)
					{
						u.ChangeToGameOver();
					}
				}
			}
		}

		/// <summary>
		/// Every non-player XSangoUnit is paused, the featured unit included. Spells decide for
		/// themselves whether the feature exempts them.
		/// </summary>
		public void FeatureStart(int featureID)
		{
			isFreshFeatureOver = false;
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject is XSangoUnit xUnit && !(zoneObject is XSangoPlayerUnit))
				{
					xUnit.Pause(true);
				}
				if (zoneObject is XSangoSpell spell)
				{ 
					spell.FeatureStart(featureID);
				}
			}
		}

		public void FeatureOver()
		{
			isFreshFeatureOver = true;
			FreshFeatureOver();
		}

		private bool isFreshFeatureOver = false;
		/// <summary>
		/// Unpauses every paused object, and the flag stays set while any object remains paused
		/// after Pause(false). Update only retries this in GUARD state.
		/// </summary>
		private void FreshFeatureOver()
		{
			if (!isFreshFeatureOver)
			{
				return;
			}
			bool pausing = false;
			foreach (InstanceZoneObject zoneObject in allObjs())
			{
				if (zoneObject.IsPaused)
				{
					zoneObject.Pause(false);
					pausing = pausing || zoneObject.IsPaused;
				}
			}

			isFreshFeatureOver = pausing;
		}
		#endregion

		#endregion

		#region 发送事件

		//话术战出场信息 -> 客户端
		public void SendReportFormationEvent(XSGReportFormationEvent evt)
		{
			// Null events are dropped and not queued.
			if (evt == null)
				return;
			queueEvent(evt);
		}


		//话术战出场信息 -> 校验服
		public void SendValidateFormationEvent(XSGValidateFormationEvent evt)
		{
			if (evt == null)
				return;
			queueEvent(evt);
		}


		public void SendReportSoloEvent()
		{
			queueEvent(new XSGReportSoloEvent());
		}

		// 给客户端返回战斗开始
		public void SendReportBeginEvent()
		{
			queueEvent(new XSGReportBeginEvent());
		}

		public void SendReportOverEvent(bool isWin)
		{
			XSGReportOverEvent evt = new XSGReportOverEvent();
			evt.IsWin = isWin;
			queueEvent(evt);
		}

		public void SendValidateResultEvent(bool isWin)
		{
			XSGValidateResultEvent evt = new XSGValidateResultEvent();
			evt.isWin = isWin;
			queueEvent(evt);
		}

		public void SendValidateSoloEvent(XSGValidateSoloEvent evt)
		{
			queueEvent(evt);
		}

		public void SendAspectRatio(float aspectRatio)
		{
			XSGAspectRatioEvent evt = new XSGAspectRatioEvent();
			evt.aspectRatio = aspectRatio;
			queueEvent(evt);
		}
        public bool CanOurFemalePassiveSkill = true;
        public bool CanEnemyFemalePassiveSkill = true;
        public bool ourCanAddElement = false;
        public bool enemyCanAddElement = false;

        /// <summary>
        /// By default only the enemy side auto-selects element balls; force 0 selects through other
        /// calls.
        /// </summary>
        public bool ourAutoSelectElement = false;
        public bool enemyAutoSelectElement = true;

        public List<XSGElementItem> ourElementList = new List<XSGElementItem>();
        public List<XSGElementItem> ourSelectedElementList = new List<XSGElementItem>();
        public List<XSGElementItem> enemyElementList = new List<XSGElementItem>();
        public List<XSGElementItem> enemySelectedElementList = new List<XSGElementItem>();


		/// <summary>
		/// The ball spawns at its creator's position with the creator's force and goes into that
		/// side's available list.
		/// </summary>
		public void AddElementItem(XSangoUnit creater, int templateID)
        {
            ItemTemplate info = Templates.getItem(templateID);
            XSGElementItem itemElement = AddItem(info, info.Name,creater.X,creater.Y,0, creater.Force,creater) as XSGElementItem;
            if (itemElement != null)
            {
                if (creater.Force == 0)
                {
                    ourElementList.Add(itemElement);
                }
                else
                {
                    enemyElementList.Add(itemElement);
                }
                XSGLogger.Instance.Log("{0}添加元素球成功!!!", creater.Force == 0 ? "我方" : "敌方");
            }
            else
            {
                XSGLogger.Instance.LogError("{0}添加元素球失败!!!", creater.Force == 0 ? "我方" : "敌方");
            }

        }

        /// <summary>
        /// Returns an empty string, leaving the selection untouched, until at least 3 are selected.
        /// Then it sorts by type, concatenates the elementType names and clears that side's
        /// selection.
        /// </summary>
        public string GetElementJoinType(byte force)
        {
            string joinTypeString = "";

            List<XSGElementItem> eleList = null;
            if (force == 0)
            {
                eleList = ourSelectedElementList;
            }
            else
            {
                eleList = enemySelectedElementList;
            }

            if (eleList.Count >= 3)
            {

                eleList.Sort(XSGElementItem.SortByType);
                foreach (XSGElementItem ele in eleList)
                {
                    joinTypeString += ele.elementType.ToString();
                }
                eleList.Clear();
            }
            return joinTypeString;
        }

        public bool SelectElement(XSGElementItem elementItem)
        {
            if (elementItem.Force != 0)
            {
                return false;
            }
            if (ourSelectedElementList.Count >= 3)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same joining as GetElementJoinType for the enemy, but the selection is not cleared.
        /// </summary>
        public string GetEnemyElementJoinType()
        {
            string joinTypeString = "";

            if (enemySelectedElementList.Count >= 3)
            {
                
                enemySelectedElementList.Sort(XSGElementItem.SortByType);
                foreach (XSGElementItem ele in enemySelectedElementList)
                {
                    joinTypeString += ele.elementType.ToString();
                }
            }
            return joinTypeString;
        }

        /// <summary>
        /// Linear scan of all objects. Returns null if the ID is absent or belongs to something
        /// that is not an element ball.
        /// </summary>
        public XSGElementItem GetElementItem(int ID)
        {
            foreach (InstanceZoneObject zoneObject in allObjs())
            {
                if (zoneObject.ID == ID)
                {
                    return zoneObject as XSGElementItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Tops each enabled side up to three selections: need = min(3 - selected, available),
        /// taken from the front after sorting with SortByID. For example, with 1 selected and 5
        /// available, 2 are moved and Select is called on them. With 3 or more already selected,
        /// need is 0 or less and nothing is moved.
        /// </summary>
        public void FreshAutoSelect()
        {
            int autoSelectNeedCount = 0;
            if (ourAutoSelectElement)
            {
                autoSelectNeedCount = 3 - ourSelectedElementList.Count;
                autoSelectNeedCount = Math.Min(autoSelectNeedCount, ourElementList.Count);
                if (autoSelectNeedCount > 0)
                {
                    ourElementList.Sort(XSGElementItem.SortByID);
                    for (int i = 0; i < autoSelectNeedCount; i++)
                    {
                        XSGElementItem selectElement = ourElementList[0];
                        selectElement.Select();
                        ourElementList.RemoveAt(0);
                        ourSelectedElementList.Add(selectElement);
                    }
                }
            }
            if (enemyAutoSelectElement)
            {
                autoSelectNeedCount = 3 - enemySelectedElementList.Count;
                autoSelectNeedCount = Math.Min(autoSelectNeedCount, enemyElementList.Count);
                if (autoSelectNeedCount > 0)
                {
                    enemyElementList.Sort(XSGElementItem.SortByID);
                    for (int i = 0; i < autoSelectNeedCount; i++)
                    {
                        XSGElementItem selectElement = enemyElementList[0];
                        selectElement.Select();
                        enemyElementList.RemoveAt(0);
                        enemySelectedElementList.Add(selectElement);
                    }
                }
            }
        }

        #endregion
    }
}
