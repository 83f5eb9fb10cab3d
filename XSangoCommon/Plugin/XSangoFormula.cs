using System;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonLang.Log;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Engine hook that hands each battle event to the unit's own logic in
    /// XSangoUnitProperties.Virtual. Every unit passed in must carry XSangoUnitProperties. With any
    /// other type, the "as" cast yields null and the next member access throws.
    /// </summary>
    public class XSangoFormula : IFormula
    {
        public XSangoFormula() : base()
		{

        }

		/// <summary>
		/// Called with the editor data on load. data_root itself is not read here.
		/// </summary>
		public override void InitPluginsData(CommonAI.Zone.ZoneEditor.EditorTemplates data_root)
		{
			//初始化xsg召唤技能模板组
			this.InitXSGSkillTemplate();
            XSGFormulaHelper.BuffHitRateInit();
		}

		/// <summary>
		/// 绑定插件日志管理类到AI引擎
		/// </summary>
		/// <param name="log"></param>
		public override void BindLogger(Logger log)
		{
			XSGLogger.GetInstance().BindLog(log);
		}

		/// <summary>
		/// 普通攻击命中时引发
		/// </summary>
		/// <param name="attacker"></param>
		/// <param name="source"></param>
		/// <param name="target"></param>
		/// <returns></returns>
        public override int OnHit(InstanceUnit attacker, AttackSource source, InstanceUnit target)
        {
			// The scene-over check below reads the attacker's scene, so the attacker must carry
			// XSangoUnitProperties too.
			XSangoUnitProperties attacker_prop = attacker.info.Properties as XSangoUnitProperties;
			XSangoUnitProperties target_prop = target.info.Properties as XSangoUnitProperties;

			//游戏结束时，直接返回0，优化战报报错
			if (attacker_prop.Virtual.XSGScene.IsOver)
			{
				// Once the scene is over, a hit does no damage and the target's own OnHit never
				// runs.
				return 0;
			}

			return target_prop.Virtual.OnHit(attacker_prop.Virtual, source);
        }

		/// <summary>
		/// 单位即将死亡时引发
		/// </summary>
		/// <param name="target"></param>
		/// <param name="killer"></param>
        public override void OnUnitDead(InstanceUnit target, InstanceUnit killer)
        {
			XSangoUnitProperties target_prop = target.info.Properties as XSangoUnitProperties;
			//如果是召唤兽，或者需要重生，直接返回
			if(target_prop.Virtual.mUnit.isSummon || target_prop.Virtual.mInfo.RebirthTimeMS > 0)
            {
				// Summons and units with a rebirth time skip the unit's death handling entirely.
				return;
            }

			target_prop.Virtual.OnUnitDead(killer);
		}

		/// <summary>
		/// buff效果开始时引发
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="buff"></param>
		/// <param name="sender"></param>
		public override void OnBuffBegin(InstanceUnit unit, InstanceUnit.BuffState buff, InstanceUnit sender)
		{
			XSangoUnitProperties unit_prop = unit.info.Properties as XSangoUnitProperties;
			// The sender goes through the same cast, so a buff with a null sender would throw
			// here.
			XSangoUnitProperties sender_prop = sender.info.Properties as XSangoUnitProperties;
			unit_prop.Virtual.OnBuffBegin(buff, sender_prop.Virtual);
		}
		/// <summary>
		/// 自己BUFF时间刷新时引发
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="buff"></param>
		/// <param name="time"></param>
		public override void OnBuffUpdate(InstanceUnit unit, InstanceUnit.BuffState buff, int time)
		{
			XSangoUnitProperties unit_prop = unit.info.Properties as XSangoUnitProperties;
			unit_prop.Virtual.OnBuffUpdate(buff, time);
		}
		/// <summary>
		/// BUFF效果结束时引发
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="buff"></param>
		public override void OnBuffEnd(InstanceUnit unit, InstanceUnit.BuffState buff)
		{
			XSangoUnitProperties unit_prop = unit.info.Properties as XSangoUnitProperties;
			unit_prop.Virtual.OnBuffEnd(buff);
		}

		/// <summary>
		/// 单位实体尝试释放技能时引发
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="skill"></param>
		/// <returns></returns>
        public override bool TryLaunchSkill(InstanceUnit unit, InstanceUnit.SkillState skill)
        {
			XSangoUnitProperties prop = unit.info.Properties as XSangoUnitProperties;
			return prop.Virtual.TryLaunchSkill(skill.Data);
		}


		/// <summary>
		/// 单位实体尝试释放法术时引发，始终允许
		/// </summary>
		/// <param name="launcher"></param>
		/// <param name="spell"></param>
		/// <returns></returns>
        public override bool TryLaunchSpell(InstanceUnit launcher, ref SpellTemplate spell)
        {
			// No spell is ever blocked, and the spell template is never replaced.
			return true;
		}

		/// <summary>
		/// 单位实体尝试添加BUFF时引发
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="sender"></param>
		/// <param name="buff"></param>
		/// <returns></returns>
        public override bool TryAddBuff(InstanceUnit unit, InstanceUnit sender, ref BuffTemplate buff)
        {
			// The buff is passed by ref, so the unit's logic may swap in another template.
			XSangoUnitProperties prop = unit.info.Properties as XSangoUnitProperties;
			return prop.Virtual.TryAddBuff(unit, sender, ref buff);
		}

		/// <summary>
		/// 单位实体尝试召唤时引发
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="summon"></param>
		/// <param name="summonUnit"></param>
		/// <param name="name"></param>
		/// <returns></returns>
        public override bool TrySummonUnit(InstanceUnit owner, SummonUnit summon, ref UnitInfo summonUnit, ref string name)
        {
			// summonUnit and name are passed by ref, so the owner's logic may change what gets
			// summoned and its name.
			XSangoUnitProperties prop = owner.info.Properties as XSangoUnitProperties;
			return prop.Virtual.TrySummonUnit(owner, summon, ref summonUnit, ref name);
		}

		/// <summary>
		/// 初始化XSG召唤技能模板
		/// </summary>
		private void  InitXSGSkillTemplate()
		{
			//遍历XSGCommon程序集，初始化XSGSkillTemplate模板
			System.Reflection.Assembly assembly = typeof(XSGSkillTemplate).Assembly;

			// Only direct subclasses of XSGSkillTemplate are registered, so a class deriving from
			// one of them is skipped. Each must be concrete with a public parameterless
			// constructor, or Activator.CreateInstance throws and loading stops.
			foreach (Type t in assembly.GetTypes())
			{
				//逐一遍历当前程序集，如果直接继承自XSGSkillTemplate，则初始化模板
				if (t.BaseType == typeof(XSGSkillTemplate))
				{
					//创建类型对应的单一模板实体
					XSGSkillTemplate xsgTemplate = (XSGSkillTemplate)Activator.CreateInstance(t);

					//添加模板到模板集合中
					XSGSkillTemplateManager.GetInstance().AddSkillTemplate(xsgTemplate);
				}
			}
		}

		/// <summary>
		/// BUFF触发引发时
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="trigger"></param>
		/// <param name="target"></param>
		public override void OnTriggerStart(InstanceUnit unit, InstanceUnit.TriggerState trigger, InstanceUnit target)
		{
			XSangoUnitProperties prop = unit.info.Properties as XSangoUnitProperties;
			prop.Virtual.OnTriggerStart(unit, trigger, target);
		}

		/// <summary>
		/// 处理单位收到的网络动作，释放技能动作交由玩家单位处理
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="action"></param>
        public override void OnUnitHandleNetMessage(InstanceUnit unit, ObjectAction action)
        {
			// Actions other than a skill launch are ignored.
			if (action is UnitLaunchSkillAction realAction)
            {
				// Only XSangoPlayerUnit handles this. For any other unit type the cast gives null
				// and the call throws.
				var xsgUnit = unit as XSangoCommon.Zone.XSangoPlayerUnit;
				xsgUnit.PlayerLaunchSkill(realAction.SkillID);
            }
        }
    }
}
