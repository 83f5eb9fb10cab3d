// Stand-in for the closed engine's data templates (CommonAI.Zone): units, skills, spells, buffs,
// items, unit triggers, the template manager and the plug-in property contracts.
using System;
using System.Collections.Generic;
using CommonLang.IO;
using CommonLang.Protocol;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

namespace CommonAI.Zone
{
    #region plug-in property contracts

    public interface IUnitProperties : ICloneable, IExternalizable
    {
    }

    public interface IUnitTriggerProperties : ICloneable, IExternalizable
    {
    }

    public interface IAttackProperties : ICloneable, IExternalizable
    {
    }

    public interface IBuffProperties : ICloneable, IExternalizable
    {
    }

    public interface ISkillProperties : ICloneable, IExternalizable
    {
    }

    public interface ISpellProperties : ICloneable, IExternalizable
    {
    }

    public interface IItemProperties : ICloneable, IExternalizable
    {
    }

    public interface ISceneProperties : ICloneable, IExternalizable
    {
    }

    /// <summary>
    /// The game's own settings, kept in TemplateManager.ExtConfig.
    /// </summary>
    public interface ICommonConfig
    {
    }

    /// <summary>
    /// Base of small serializable data records. It writes nothing of its own.
    /// </summary>
    public class ISNData
    {
        public ISNData()
        {
        }

        public virtual void WriteExternal(IOutputStream output)
        {
        }

        public virtual void ReadExternal(IInputStream input)
        {
        }
    }

    #endregion

    public enum UnitActionStatus : int
    {
        ACTION_STATUS_IDLE,
        ACTION_STATUS_MOVE,
    }

    /// <summary>
    /// Engine settings.
    /// </summary>
    public class ZoneConfig
    {
        /// <summary>
        /// How long the move AI holds after it was stopped before it tries again.
        /// </summary>
        public int AI_MOVE_AI_HOLD_TIME_MS = 500;

        /// <summary>
        /// When set, objects never collide with each other.
        /// </summary>
        public bool OBJECT_NONE_TOUCH = false;
    }

    /// <summary>
    /// A skill slot of a unit template.
    /// </summary>
    public class LaunchSkill : ICloneable
    {
        public int SkillID { get; set; }

        public LaunchSkill()
        {
        }

        public LaunchSkill(int skillID)
        {
            SkillID = skillID;
        }

        public object Clone()
        {
            return new LaunchSkill(SkillID);
        }
    }

    /// <summary>
    /// How a spell is launched.
    /// </summary>
    public class LaunchSpell
    {
        public enum PosType : byte
        {
            /// <summary>From the launcher's position.</summary>
            POS_TYPE_LAUNCHER,
            /// <summary>At the target position.</summary>
            POS_TYPE_TARGET,
        }

        public int SpellID { get; set; }
        public PosType PType { get; set; }
        public float Angle { get; set; }
        public float StartAngle { get; set; }
        public bool FromUnitBody { get; set; }
        public float LaunchSpellHeight { get; set; }
        public float LaunchSpellRadius { get; set; }

        public LaunchSpell()
        {
        }
    }

    /// <summary>
    /// A summon: Count units of the template UnitTemplateID beside the summoner. A LifeTimeMS
    /// above 0 replaces the template's lifetime.
    /// </summary>
    public class SummonUnit
    {
        public int UnitTemplateID { get; set; }
        public int Count { get; set; } = 1;
        public int LifeTimeMS { get; set; }
        public string Name { get; set; } = "";

        public SummonUnit()
        {
        }
    }

    /// <summary>
    /// One hit: the plug-in properties it carries, and the hit reaction it causes. A DamageTimeMS
    /// above 0 puts the hit unit in StateDamage for that long, pushed away at HitMoveSpeedSEC.
    /// </summary>
    public class AttackInfo : ICloneable
    {
        public IAttackProperties Properties { get; set; }
        public int DamageTimeMS { get; set; }
        public float HitMoveSpeedSEC { get; set; }

        public AttackInfo()
        {
        }

        public object Clone()
        {
            AttackInfo copy = (AttackInfo)MemberwiseClone();
            if (Properties != null)
            {
                copy.Properties = (IAttackProperties)Properties.Clone();
            }
            return copy;
        }
    }

    public class UnitInfo : ICloneable
    {
        public enum UnitType
        {
            TYPE_NPC,
            /// <summary>The unit a player controls; the client layer takes it as its actor.</summary>
            TYPE_PLAYER,
        }

        public int ID { get; set; }
        public int TemplateID
        {
            get { return ID; }
        }
        public string Name { get; set; } = "";
        public UnitType UType { get; set; }
        public int HealthPoint { get; set; } = 100;
        public int ManaPoint { get; set; }
        public float MoveSpeedSEC { get; set; } = 2f;
        public float BodySize { get; set; } = 0.5f;
        public int GuardRange { get; set; } = 10;
        /// <summary>
        /// A unit with a lifetime is killed when it runs out; 0 lives on.
        /// </summary>
        public int LifeTimeMS { get; set; }
        /// <summary>
        /// A dead unit comes back after this long; 0 never.
        /// </summary>
        public int RebirthTimeMS { get; set; }
        /// <summary>
        /// How long a dead unit that is not reborn stays in the zone.
        /// </summary>
        public int DeadKeepTimeMS { get; set; } = 1000;
        public LaunchSkill BaseSkillID { get; set; }
        public List<LaunchSkill> Skills { get; set; } = new List<LaunchSkill>();
        public IUnitProperties Properties { get; set; }

        public UnitInfo()
        {
        }

        public object Clone()
        {
            UnitInfo copy = (UnitInfo)MemberwiseClone();
            copy.BaseSkillID = BaseSkillID == null ? null : (LaunchSkill)BaseSkillID.Clone();
            if (Skills != null)
            {
                copy.Skills = new List<LaunchSkill>();
                foreach (LaunchSkill s in Skills)
                {
                    copy.Skills.Add(s == null ? null : (LaunchSkill)s.Clone());
                }
            }
            if (Properties != null)
            {
                copy.Properties = (IUnitProperties)Properties.Clone();
            }
            return copy;
        }

        public override string ToString()
        {
            return Name + "(" + ID + ")";
        }
    }

    /// <summary>
    /// A skill. Launching it puts the unit in StateSkill for ActionTimeMS. At AttackTimeMS the
    /// skill hits its target with Attack (when set and the target is attackable as ExpectTarget),
    /// launches the spell SpellID at it (when above 0) and makes its Summon (when set).
    /// </summary>
    public class SkillTemplate : ICloneable
    {
        public enum CastTarget : int
        {
            ENEMY,
            ALLY,
            SELF,
            LAUNCHER,
            SUMMON,
            BLACK,
        }

        public int ID { get; set; }
        public int TemplateID
        {
            get { return ID; }
        }
        public string Name { get; set; } = "";
        public float AttackRange { get; set; } = 1.5f;
        public CastTarget ExpectTarget { get; set; }
        public int ActionTimeMS { get; set; } = 1000;
        public int AttackTimeMS { get; set; }
        public AttackInfo Attack { get; set; }
        public int SpellID { get; set; }
        public SummonUnit Summon { get; set; }
        public ISkillProperties Properties { get; set; }

        public SkillTemplate()
        {
        }

        public object Clone()
        {
            SkillTemplate copy = (SkillTemplate)MemberwiseClone();
            copy.Attack = Attack == null ? null : (AttackInfo)Attack.Clone();
            copy.Properties = Properties == null ? null : (ISkillProperties)Properties.Clone();
            return copy;
        }
    }

    /// <summary>
    /// A spell object: MISSILE flies to its target unit, TRAIL flies to the target point and hits
    /// what it meets, FIXED and ORBIT stay where launched and hit everything within BodySize once.
    /// A spell is removed on its hit or when LifeTimeMS runs out.
    /// </summary>
    public class SpellTemplate : ICloneable
    {
        public enum MotionType : int
        {
            MISSILE,
            TRAIL,
            FIXED,
            ORBIT,
        }

        public int ID { get; set; }
        public int TemplateID
        {
            get { return ID; }
        }
        public string Name { get; set; } = "";
        public MotionType MType { get; set; }
        public float MSpeedSEC { get; set; } = 10f;
        public float BodySize { get; set; } = 0.5f;
        public int LifeTimeMS { get; set; } = 5000;
        public SkillTemplate.CastTarget ExpectTarget { get; set; }
        public AttackInfo HitAttack { get; set; }
        public ISpellProperties Properties { get; set; }

        public SpellTemplate()
        {
        }

        public object Clone()
        {
            SpellTemplate copy = (SpellTemplate)MemberwiseClone();
            copy.HitAttack = HitAttack == null ? null : (AttackInfo)HitAttack.Clone();
            copy.Properties = Properties == null ? null : (ISpellProperties)Properties.Clone();
            return copy;
        }
    }

    /// <summary>
    /// A buff. A buff with MakeStun stuns its owner while it lasts. A HitIntervalMS above 0 makes
    /// the buff hit its owner that often (as an attack of its sender, from the buff, with
    /// HitAttack). Unless IsOverlay is set, a new buff of the same template replaces the old one.
    /// </summary>
    public class BuffTemplate : ICloneable
    {
        public int ID { get; set; }
        public int TemplateID
        {
            get { return ID; }
        }
        public string Name { get; set; } = "";
        public int LifeTimeMS { get; set; } = 1000;
        public bool MakeStun { get; set; }
        public bool IsOverlay { get; set; }
        public int HitIntervalMS { get; set; }
        public AttackInfo HitAttack { get; set; }
        public IBuffProperties Properties { get; set; }

        public BuffTemplate()
        {
        }

        public object Clone()
        {
            BuffTemplate copy = (BuffTemplate)MemberwiseClone();
            copy.HitAttack = HitAttack == null ? null : (AttackInfo)HitAttack.Clone();
            copy.Properties = Properties == null ? null : (IBuffProperties)Properties.Clone();
            return copy;
        }
    }

    /// <summary>
    /// An item lying in the zone. A LifeTimeMS above 0 removes it when it runs out.
    /// </summary>
    public class ItemTemplate : ICloneable
    {
        public int ID { get; set; }
        public int TemplateID
        {
            get { return ID; }
        }
        public string Name { get; set; } = "";
        public float BodySize { get; set; } = 0.5f;
        public int LifeTimeMS { get; set; }
        public IItemProperties Properties { get; set; }

        public ItemTemplate()
        {
        }

        public object Clone()
        {
            ItemTemplate copy = (ItemTemplate)MemberwiseClone();
            copy.Properties = Properties == null ? null : (IItemProperties)Properties.Clone();
            return copy;
        }
    }

    public static class UnitTriggers
    {
        /// <summary>
        /// One entry of a unit trigger; the game subclasses it with its own data.
        /// </summary>
        public abstract class AbstractTriggerEvent : ICloneable
        {
            public virtual object Clone()
            {
                return MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// A trigger added to a unit; its start is handed to IFormula.OnTriggerStart.
    /// </summary>
    public class UnitTriggerTemplate : ICloneable
    {
        public int ID { get; set; }
        public int TemplateID
        {
            get { return ID; }
        }
        public string Name { get; set; } = "";
        public List<UnitTriggers.AbstractTriggerEvent> Triggers { get; set; } = new List<UnitTriggers.AbstractTriggerEvent>();
        public IUnitTriggerProperties Properties { get; set; }

        public UnitTriggerTemplate()
        {
        }

        public object Clone()
        {
            UnitTriggerTemplate copy = (UnitTriggerTemplate)MemberwiseClone();
            copy.Triggers = new List<UnitTriggers.AbstractTriggerEvent>();
            foreach (UnitTriggers.AbstractTriggerEvent t in Triggers)
            {
                copy.Triggers.Add(t == null ? null : (UnitTriggers.AbstractTriggerEvent)t.Clone());
            }
            copy.Properties = Properties == null ? null : (IUnitTriggerProperties)Properties.Clone();
            return copy;
        }
    }

    /// <summary>
    /// All templates of a game, looked up by id. The static members are the engine's plug-in
    /// points: Factory builds zones and their objects, Formula is the game's rule hook, and
    /// MessageCodec maps message ids to types.
    /// </summary>
    public class TemplateManager
    {
        private static InstanceZoneFactory sFactory = new InstanceZoneFactory();
        private static IFormula sFormula = new DefaultFormula();
        private static readonly MessageCodec sCodec = new MessageCodec();

        public static InstanceZoneFactory Factory
        {
            get { return sFactory; }
            set { sFactory = value ?? new InstanceZoneFactory(); }
        }

        /// <summary>
        /// The game's formula; every battle rule of the engine asks it. Until the game installs
        /// one, the engine's default lets everything pass and deals no damage.
        /// </summary>
        public static IFormula Formula
        {
            get { return sFormula; }
        }

        /// <summary>
        /// Installs the game's formula: binds it to log (a blank logger when null) and hands it
        /// the loaded data. Null puts back the engine's default.
        /// </summary>
        public static void InstallFormula(IFormula formula, CommonAI.Zone.ZoneEditor.EditorTemplates data_root, CommonLang.Log.Logger log)
        {
            if (formula == null)
            {
                sFormula = new DefaultFormula();
                return;
            }
            formula.BindLogger(log != null ? log : new CommonLang.Log.BlankLogger());
            formula.InitPluginsData(data_root);
            sFormula = formula;
        }

        public static MessageCodec MessageCodec
        {
            get { return sCodec; }
        }

        private readonly Dictionary<int, UnitInfo> mUnits = new Dictionary<int, UnitInfo>();
        private readonly Dictionary<int, SkillTemplate> mSkills = new Dictionary<int, SkillTemplate>();
        private readonly Dictionary<int, SpellTemplate> mSpells = new Dictionary<int, SpellTemplate>();
        private readonly Dictionary<int, BuffTemplate> mBuffs = new Dictionary<int, BuffTemplate>();
        private readonly Dictionary<int, ItemTemplate> mItems = new Dictionary<int, ItemTemplate>();
        private readonly Dictionary<int, UnitTriggerTemplate> mUnitTriggers = new Dictionary<int, UnitTriggerTemplate>();

        public TemplateManager()
        {
        }

        public ZoneConfig CFG { get; set; } = new ZoneConfig();
        public ICommonConfig ExtConfig { get; set; }
        public string ResourceVersion { get; set; } = "";

        public void AddUnit(UnitInfo info)
        {
            mUnits[info.ID] = info;
        }

        public void AddSkill(SkillTemplate skill)
        {
            mSkills[skill.ID] = skill;
        }

        public void AddSpell(SpellTemplate spell)
        {
            mSpells[spell.ID] = spell;
        }

        public void AddBuff(BuffTemplate buff)
        {
            mBuffs[buff.ID] = buff;
        }

        public void AddItem(ItemTemplate item)
        {
            mItems[item.ID] = item;
        }

        public void AddUnitTrigger(UnitTriggerTemplate trigger)
        {
            mUnitTriggers[trigger.ID] = trigger;
        }

        public UnitInfo getUnit(int id)
        {
            UnitInfo ret;
            mUnits.TryGetValue(id, out ret);
            return ret;
        }

        public SkillTemplate getSkill(int id)
        {
            SkillTemplate ret;
            mSkills.TryGetValue(id, out ret);
            return ret;
        }

        public SpellTemplate getSpell(int id)
        {
            SpellTemplate ret;
            mSpells.TryGetValue(id, out ret);
            return ret;
        }

        public BuffTemplate getBuff(int id)
        {
            BuffTemplate ret;
            mBuffs.TryGetValue(id, out ret);
            return ret;
        }

        public ItemTemplate getItem(int id)
        {
            ItemTemplate ret;
            mItems.TryGetValue(id, out ret);
            return ret;
        }

        public UnitTriggerTemplate getUnitTrigger(int id)
        {
            UnitTriggerTemplate ret;
            mUnitTriggers.TryGetValue(id, out ret);
            return ret;
        }
    }
}

namespace CommonAI.Zone.Attributes
{
    /// <summary>
    /// Marks an int member as the id of a template of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class TemplateIDAttribute : Attribute
    {
        public Type TemplateType { get; private set; }

        public TemplateIDAttribute(Type type)
        {
            TemplateType = type;
        }
    }
}
