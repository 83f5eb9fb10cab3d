using System;
using System.Collections.Generic;
using System.IO;
using CommonAI.RTS;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using CommonLang.Log;
using XSangoCommon.Client;
using XSangoCommon.Plugin;
using XSangoCommon.Zone;

/// <summary>
/// The start's host part for a local battle: it builds the templates the battle needs, installs
/// the game's plug-ins into the engine, and runs one battle through XSGBattleLocalPlay from
/// formation to game over. Every stage is its own method, so a caller can drive them one by one.
/// </summary>
public class LocalBattle
{
    public const int SCENE_ID = 1;
    public const int TICK_MS = 33;
    public const int FORMATE_TICK_LIMIT = 300;
    public const int FIGHT_TICK_LIMIT = 6000;

    // Units. Force 0 is Shu, force 1 the rebels; Liu Bei is the player's master unit.
    public const int UNIT_GUAN_YU = 101;
    public const int UNIT_ZHUGE_LIANG = 102;
    public const int UNIT_ZUO_CI = 103;
    public const int UNIT_WOODEN_OX = 104;
    public const int UNIT_REBEL = 201;
    public const int UNIT_REBEL_ARCHER = 202;
    public const int UNIT_LIU_BEI = 901;

    // Skills. Normal skills need no script; every other skill runs Scripts/<id>.lua.
    public const int SKILL_SLASH = 1001;
    public const int SKILL_ARROW = 1002;
    public const int SKILL_STAFF = 1003;
    public const int SKILL_FIRE_VOLLEY = 1101;
    public const int SKILL_WOODEN_OX = 1102;
    public const int SKILL_WAR_CRY = 1201;
    public const int SKILL_ELEMENT_ORBS = 1203;
    public const int SKILL_THREE_ELEMENTS = 1303;
    public const int SKILL_HACK = 2001;
    public const int SKILL_SHOT = 2002;
    public const int SKILL_BENEVOLENCE = 9001;

    public const int SPELL_ARROW = 3001;
    public const int SPELL_FIRE_ARROW = 3002;
    public const int SPELL_BOLT = 3003;

    public const int BUFF_WAR_CRY = 501;
    public const int BUFF_STUN = 502;
    public const int BUFF_POISON = 503;

    public const int ITEM_ICE = 401;
    public const int ITEM_FIRE = 402;
    public const int ITEM_THUNDER = 403;

    /// <summary>
    /// Who stands where: template, force and slot of the force's 3x3 formation.
    /// </summary>
    static readonly int[,] FORMATION = new int[,]
    {
        { UNIT_GUAN_YU, 0, 1 },
        { UNIT_ZHUGE_LIANG, 0, 3 },
        { UNIT_ZUO_CI, 0, 5 },
        { UNIT_REBEL, 1, 0 },
        { UNIT_REBEL, 1, 1 },
        { UNIT_REBEL, 1, 2 },
        { UNIT_REBEL_ARCHER, 1, 4 },
    };

    public XSGBattleLocalPlay Battle { get; private set; }
    public XSangoScene Scene { get; private set; }
    public XSangoPlayerUnit Master { get; private set; }
    public List<XSangoUnit> Units { get; private set; }

    /// <summary>
    /// Builds the templates and installs the plug-ins: the zone factory, the formula helper's
    /// data, the formula (bound to log) and the Lua engine. Gives the data the battle is made
    /// from.
    /// </summary>
    public static EditorTemplates Setup(Logger log = null)
    {
        EditorTemplates dataRoot = new EditorTemplates(CreateTemplates());
        TemplateManager.Factory = new XSangoZoneFactory();
        XSGFormulaHelper.Init(dataRoot);
        // The formula's plug-in data can be made only once in a process (a second
        // XSGFormulaHelper.BuffHitRateInit throws), so a later set-up keeps the installed one.
        if (!(TemplateManager.Formula is XSangoFormula))
        {
            TemplateManager.InstallFormula(new XSangoFormula(), dataRoot, log);
        }
        new XSanguoLuaEngine().Init();
        return dataRoot;
    }

    /// <summary>
    /// Makes the battle and its scene; the replay and validate records go to the two streams.
    /// </summary>
    public LocalBattle(EditorTemplates dataRoot, Stream replayOut, Stream validateOut)
    {
        Battle = new XSGBattleLocalPlay(dataRoot, new SceneData() { ID = SCENE_ID, Name = "Zhuo County" }, 1);
        XSGReplayRecorder replay = new XSGReplayRecorder(dataRoot.Templates, SCENE_ID, "replay");
        replay.SetOut(replayOut);
        XSGValidateRecorder validate = new XSGValidateRecorder(dataRoot.Templates, SCENE_ID, "validate");
        validate.SetOut(validateOut);
        Battle.SetRecorder(replay, validate);
        Scene = Battle.Zone as XSangoScene;
        Scene.InitData(new Vector2(15, 10));
        // Nobody picks element orbs by hand in a local battle.
        Scene.ourAutoSelectElement = true;
        Units = new List<XSangoUnit>();
    }

    /// <summary>
    /// Places every unit of FORMATION in its slot, and the master unit.
    /// </summary>
    public void PlaceUnits()
    {
        for (int i = 0; i < FORMATION.GetLength(0); i++)
        {
            Units.Add(Scene.AddXSangoUnit(FORMATION[i, 0], 1, (byte)FORMATION[i, 1], FORMATION[i, 2]));
        }
        Master = Scene.AddMasterUnit(UNIT_LIU_BEI, null);
    }

    public void Tick()
    {
        Scene.Update(TICK_MS);
    }

    /// <summary>
    /// Units of force still fighting: active, and not the master unit.
    /// </summary>
    public int Alive(byte force)
    {
        int count = 0;
        foreach (InstanceZoneObject obj in Scene.allObjs())
        {
            XSangoUnit unit = obj as XSangoUnit;
            if (unit != null && !(unit is XSangoPlayerUnit) && unit.Force == force && unit.IsActive)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Both forces march into the scene until it reports them ready. False when the tick limit
    /// runs out first.
    /// </summary>
    public bool Formate()
    {
        bool ready = false;
        Scene.OnFormateReady = delegate ()
        {
            ready = true;
        };
        Scene.BeginFormate();
        for (int t = 0; t < FORMATE_TICK_LIMIT && !ready; t++)
        {
            Tick();
        }
        return ready;
    }

    /// <summary>
    /// The fight, from guard until one force has no unit left. Gives the winning force, or -1
    /// when the tick limit runs out first.
    /// </summary>
    public int Fight()
    {
        Scene.ChangeToGuardState();
        for (int t = 0; t < FIGHT_TICK_LIMIT; t++)
        {
            Tick();
            if (Alive(1) == 0)
            {
                return 0;
            }
            if (Alive(0) == 0)
            {
                return 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Game over: the results go to the client and the validate record, and one tick sends them.
    /// </summary>
    public void Over(bool isWin)
    {
        Scene.ChangeToGameOverState();
        Scene.SendReportOverEvent(isWin);
        Scene.SendValidateResultEvent(isWin);
        Tick();
    }

    /// <summary>
    /// Runs the whole battle, printing each stage to output. Gives the winning force (-1: none).
    /// </summary>
    public int Run(TextWriter output)
    {
        PlaceUnits();
        output.WriteLine("units placed: " + Units.Count + " and the master " + Master.Info.Name);
        output.WriteLine(Formate() ? "formation ready at " + Scene.PassTimeMS + " ms" : "formation not ready");
        output.WriteLine("guard: the fight begins");
        int winner = Fight();
        output.WriteLine("fight over at " + Scene.PassTimeMS + " ms");
        Over(winner == 0);
        output.WriteLine("game over");
        return winner;
    }

    #region templates

    /// <summary>
    /// Every template of the battle, built in code.
    /// </summary>
    public static TemplateManager CreateTemplates()
    {
        TemplateManager templates = new TemplateManager();
        XSangoConfig config = new XSangoConfig();
        config.Version = "1.0.0";
        templates.ExtConfig = config;
        templates.ResourceVersion = "1";

        // Force 0.
        templates.AddUnit(Unit(UNIT_GUAN_YU, "Guan Yu", 1500, 170, 40, 900, 2.5f, SKILL_SLASH, SKILL_FIRE_VOLLEY, SKILL_WAR_CRY));
        templates.AddUnit(Unit(UNIT_ZHUGE_LIANG, "Zhuge Liang", 900, 120, 20, 1000, 2f, SKILL_ARROW, SKILL_WOODEN_OX));
        UnitInfo zuoCi = Unit(UNIT_ZUO_CI, "Zuo Ci", 900, 110, 20, 1000, 2f, SKILL_STAFF, SKILL_THREE_ELEMENTS, SKILL_ELEMENT_ORBS);
        (zuoCi.Properties as XSangoUnitProperties).IsElement = true;
        templates.AddUnit(zuoCi);
        UnitInfo ox = Unit(UNIT_WOODEN_OX, "Wooden Ox", 400, 60, 30, 1000, 2f, SKILL_SLASH);
        ox.LifeTimeMS = 4000;
        templates.AddUnit(ox);
        // Force 1.
        templates.AddUnit(Unit(UNIT_REBEL, "Yellow Turban", 700, 110, 20, 1200, 2.5f, SKILL_HACK));
        templates.AddUnit(Unit(UNIT_REBEL_ARCHER, "Yellow Turban Archer", 500, 100, 10, 1200, 2f, SKILL_SHOT));
        // The master: a player unit that strikes when the player asks.
        UnitInfo liuBei = Unit(UNIT_LIU_BEI, "Liu Bei", 1000, 200, 0, 1000, 0f, SKILL_BENEVOLENCE);
        liuBei.UType = UnitInfo.UnitType.TYPE_PLAYER;
        liuBei.GuardRange = 100;
        templates.AddUnit(liuBei);

        templates.AddSkill(Skill(SKILL_SLASH, "Slash", XSangoSkillType.NormalSkill, 2f, 0));
        templates.AddSkill(Skill(SKILL_ARROW, "Arrow", XSangoSkillType.NormalSkill, 8f, SPELL_ARROW));
        templates.AddSkill(Skill(SKILL_STAFF, "Staff", XSangoSkillType.NormalSkill, 2f, 0));
        templates.AddSkill(Skill(SKILL_FIRE_VOLLEY, "Fire Volley", XSangoSkillType.SmallSkill, 8f, 0));
        SkillTemplate summon = Skill(SKILL_WOODEN_OX, "Wooden Ox", XSangoSkillType.SmallSkill, 8f, 0);
        summon.Attack = null;
        summon.Summon = new SummonUnit() { UnitTemplateID = UNIT_WOODEN_OX, Count = 1 };
        templates.AddSkill(summon);
        templates.AddSkill(Skill(SKILL_WAR_CRY, "War Cry", XSangoSkillType.PassiveSkill, 0f, 0));
        templates.AddSkill(Skill(SKILL_ELEMENT_ORBS, "Element Orbs", XSangoSkillType.PassiveSkill, 0f, 0));
        SkillTemplate elements = Skill(SKILL_THREE_ELEMENTS, "Three Elements", XSangoSkillType.SmallSkill, 8f, 0);
        (elements.Properties as XSangoSkillProperties).elementJoinType = ElementJoinType.IceFireThunder;
        (elements.Properties as XSangoSkillProperties).SkillProp = XSangoAttackProperties.XSangoAttackPropType.MAGIC;
        templates.AddSkill(elements);
        templates.AddSkill(Skill(SKILL_HACK, "Hack", XSangoSkillType.NormalSkill, 2f, 0));
        templates.AddSkill(Skill(SKILL_SHOT, "Shot", XSangoSkillType.NormalSkill, 8f, SPELL_BOLT));
        SkillTemplate benevolence = Skill(SKILL_BENEVOLENCE, "Benevolence", XSangoSkillType.SmallSkill, 100f, 0);
        benevolence.ActionTimeMS = 400;
        benevolence.AttackTimeMS = 200;
        templates.AddSkill(benevolence);

        templates.AddSpell(Spell(SPELL_ARROW, "Arrow", SKILL_ARROW));
        templates.AddSpell(Spell(SPELL_FIRE_ARROW, "Fire Arrow", SKILL_FIRE_VOLLEY));
        templates.AddSpell(Spell(SPELL_BOLT, "Bolt", SKILL_SHOT));

        templates.AddBuff(Buff(BUFF_WAR_CRY, "War Cry", XSangoBuffProperties.XSangoBuffType.ePOWER, 8000, 40));
        BuffTemplate stun = Buff(BUFF_STUN, "Stun", XSangoBuffProperties.XSangoBuffType.eVERTIGO, 1000, 0);
        stun.MakeStun = true;
        templates.AddBuff(stun);
        BuffTemplate poison = Buff(BUFF_POISON, "Poison", XSangoBuffProperties.XSangoBuffType.ePOSION, 3000, 20);
        poison.HitIntervalMS = 1000;
        poison.HitAttack = new AttackInfo() { Properties = new XSangoAttackProperties() { attackPropType = XSangoAttackProperties.XSangoAttackPropType.MAGIC } };
        templates.AddBuff(poison);

        templates.AddItem(Item(ITEM_ICE, "Ice Orb", ElementType.Ice));
        templates.AddItem(Item(ITEM_FIRE, "Fire Orb", ElementType.Fire));
        templates.AddItem(Item(ITEM_THUNDER, "Thunder Orb", ElementType.Thunder));
        return templates;
    }

    /// <summary>
    /// A unit whose first skill is its base skill; the rest are its other skills.
    /// </summary>
    static UnitInfo Unit(int id, string name, int hp, int attack, int defense, int interval, float speed, params int[] skills)
    {
        UnitInfo info = new UnitInfo();
        info.ID = id;
        info.Name = name;
        info.MoveSpeedSEC = speed;
        info.BodySize = 0.8f;
        info.GuardRange = 30;
        info.BaseSkillID = new LaunchSkill(skills[0]);
        foreach (int skill in skills)
        {
            info.Skills.Add(new LaunchSkill(skill));
        }
        XSangoUnitProperties prop = new XSangoUnitProperties();
        prop.HP = hp;
        prop.PhysicsAttack = attack;
        prop.PhysicsDefense = defense;
        prop.LaunchSkillInterval = interval;
        info.Properties = prop;
        return info;
    }

    /// <summary>
    /// A skill hitting its target with the normal damage formula, or launching spellID at it.
    /// </summary>
    static SkillTemplate Skill(int id, string name, XSangoSkillType type, float range, int spellID)
    {
        SkillTemplate skill = new SkillTemplate();
        skill.ID = id;
        skill.Name = name;
        skill.AttackRange = range;
        skill.ExpectTarget = SkillTemplate.CastTarget.ENEMY;
        skill.ActionTimeMS = 600;
        skill.AttackTimeMS = 300;
        skill.SpellID = spellID;
        if (spellID == 0)
        {
            skill.Attack = new AttackInfo() { Properties = Attack(id) };
        }
        XSangoSkillProperties prop = new XSangoSkillProperties();
        prop.SkillType = type;
        skill.Properties = prop;
        return skill;
    }

    static XSangoAttackProperties Attack(int skillID)
    {
        XSangoAttackProperties prop = new XSangoAttackProperties();
        prop.fromSkillID = skillID;
        prop.attackPropType = XSangoAttackProperties.XSangoAttackPropType.PHYSICAL;
        return prop;
    }

    static SpellTemplate Spell(int id, string name, int skillID)
    {
        SpellTemplate spell = new SpellTemplate();
        spell.ID = id;
        spell.Name = name;
        spell.MType = SpellTemplate.MotionType.MISSILE;
        spell.MSpeedSEC = 12f;
        spell.ExpectTarget = SkillTemplate.CastTarget.ENEMY;
        spell.HitAttack = new AttackInfo() { Properties = Attack(skillID) };
        return spell;
    }

    static BuffTemplate Buff(int id, string name, XSangoBuffProperties.XSangoBuffType type, int lifeTimeMS, int effect)
    {
        BuffTemplate buff = new BuffTemplate();
        buff.ID = id;
        buff.Name = name;
        buff.LifeTimeMS = lifeTimeMS;
        XSangoBuffProperties prop = new XSangoBuffProperties();
        prop.BuffType = type;
        prop.EffectValue = effect;
        buff.Properties = prop;
        return buff;
    }

    static ItemTemplate Item(int id, string name, ElementType type)
    {
        ItemTemplate item = new ItemTemplate();
        item.ID = id;
        item.Name = name;
        item.Properties = new XSangoItemProperties() { elementType = type };
        return item;
    }

    #endregion
}
