// Stand-in for the closed engine's rule hook (CommonAI.Zone.Instance.Formula): the formula a game
// installs as TemplateManager.Formula, and the description of one attack.
using CommonLang.Log;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;

namespace CommonAI.Zone.Instance.Formula
{
    /// <summary>
    /// Where one attack comes from: a skill, a spell or a buff, and its AttackInfo. The formula
    /// writes back whether it was critical and whether it did damage.
    /// </summary>
    public class AttackSource
    {
        public AttackSource()
        {
        }

        public AttackInfo Attack { get; set; }
        public SkillTemplate FromSkill { get; set; }
        public SpellTemplate FromSpell { get; set; }
        public BuffTemplate FromBuff { get; set; }
        public bool OutIsCritical { get; set; }
        public bool OutIsDamage { get; set; }
    }

    /// <summary>
    /// The game's battle rules. The engine asks TemplateManager.Formula at each step; the
    /// defaults here let everything happen and deal no damage.
    /// </summary>
    public abstract class IFormula
    {
        public IFormula()
        {
        }

        /// <summary>
        /// Called by TemplateManager.InstallFormula with the engine's logger.
        /// </summary>
        public virtual void BindLogger(Logger log)
        {
        }

        /// <summary>
        /// Called by TemplateManager.InstallFormula with the loaded data.
        /// </summary>
        public virtual void InitPluginsData(EditorTemplates data_root)
        {
        }

        /// <summary>
        /// An attack reached target; returns the hit points it takes (negative heals).
        /// </summary>
        public virtual int OnHit(InstanceUnit attacker, AttackSource source, InstanceUnit target)
        {
            return 0;
        }

        /// <summary>
        /// target is about to die; killer may be null.
        /// </summary>
        public virtual void OnUnitDead(InstanceUnit target, InstanceUnit killer)
        {
        }

        public virtual void OnBuffBegin(InstanceUnit unit, InstanceUnit.BuffState buff, InstanceUnit sender)
        {
        }

        /// <summary>
        /// Every tick of a buff; time is the tick's interval in ms.
        /// </summary>
        public virtual void OnBuffUpdate(InstanceUnit unit, InstanceUnit.BuffState buff, int time)
        {
        }

        public virtual void OnBuffEnd(InstanceUnit unit, InstanceUnit.BuffState buff)
        {
        }

        public virtual bool TryLaunchSkill(InstanceUnit unit, InstanceUnit.SkillState skill)
        {
            return true;
        }

        public virtual bool TryLaunchSpell(InstanceUnit launcher, ref SpellTemplate spell)
        {
            return true;
        }

        public virtual bool TryAddBuff(InstanceUnit unit, InstanceUnit sender, ref BuffTemplate buff)
        {
            return true;
        }

        public virtual bool TrySummonUnit(InstanceUnit owner, SummonUnit summon, ref UnitInfo summonUnit, ref string name)
        {
            return true;
        }

        public virtual void OnTriggerStart(InstanceUnit unit, InstanceUnit.TriggerState trigger, InstanceUnit target)
        {
        }

        /// <summary>
        /// An action a client pushed into the zone, for its sender unit.
        /// </summary>
        public virtual void OnUnitHandleNetMessage(InstanceUnit unit, ObjectAction action)
        {
        }
    }

    /// <summary>
    /// The engine's formula while the game has installed none.
    /// </summary>
    internal class DefaultFormula : IFormula
    {
    }
}
