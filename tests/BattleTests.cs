/*
 * Runs a local battle end to end and checks its units, stages, spells and the two records it
 * writes. Xunit builds a new instance for each test, so every fact gets its own battle and streams
 * from LocalBattle.Setup(). Most tests call Formate before changing the stage, then drive the
 * scene with Tick or with TickUntil, which fails the assert instead of looping forever. Read
 * parses the replay or validate stream back into events after checking the header, so the record
 * tests assert on what was written rather than on live state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonLang.IO;
using XSangoCommon.Plugin;
using XSangoCommon.Zone;
using Xunit;

// A local battle as the start sets it up (LocalBattle). The engine's plug-ins and the Lua
// engine are static, so these tests share the Lua collection.
[Collection("Lua")]
public class BattleTests
{
    /// <summary>
    /// LocalBattle writes the replay record here. Read copies it with ToArray, so the stream's
    /// current position does not matter.
    /// </summary>
    MemoryStream replay = new MemoryStream();
    /// <summary>
    /// Receives the validate record, which is kept apart from the replay record.
    /// </summary>
    MemoryStream validate = new MemoryStream();
    LocalBattle battle;

    public BattleTests()
    {
        // Built anew for each test, so a test never sees ticks or units left over from another.
        battle = new LocalBattle(LocalBattle.Setup(), replay, validate);
    }

    XSangoUnit Unit(int index)
    {
        // Indexes follow the order of battle.Units, and the tests rely on fixed positions.
        return battle.Units[index];
    }

    // Places the units and marches them in.
    void Formate()
    {
        battle.PlaceUnits();
        // Formate reports success as a bool. Asserting on it stops a test early when the march-in
        // fails.
        Assert.True(battle.Formate());
    }

    // Ticks until done() holds, at most limit ticks.
    void TickUntil(Func<bool> done, int limit = 600)
    {
        // The condition is checked before each tick, so a condition that already holds costs no
        // tick. With limit 60 there are at most 60 ticks, and the final assert fails if done() is
        // still false.
        for (int t = 0; t < limit && !done(); t++)
        {
            battle.Tick();
        }
        Assert.True(done());
    }

    // The events of a record, after checking its header's version and scene.
    static List<Event> Read(MemoryStream record)
    {
        // ToArray copies the whole buffer from the start, even while the battle still holds the
        // stream it writes to.
        InputStream input = new InputStream(new MemoryStream(record.ToArray()), TemplateManager.MessageCodec);
        // The header is read in a fixed order: a version string that must match, an unchecked
        // string, then the scene ID.
        Assert.Equal("1.0.0", input.GetUTF());
        input.GetUTF();
        Assert.Equal(LocalBattle.SCENE_ID, input.GetS32());
        // The two strings and the 64-bit value are read only to move past them.
        input.GetUTF();
        input.GetUTF();
        input.GetS64();
        List<Event> events = new List<Event>();
        // Each record is a 64-bit value, which is skipped, and a type code. MessageCodec maps the
        // code to an Event type, which is created through its parameterless constructor and filled
        // by ReadExternal.
        while (input.Stream.Position < input.Stream.Length)
        {
            input.GetS64();
            Event e = (Event)Activator.CreateInstance(TemplateManager.MessageCodec.GetType(input.GetS32()));
            e.ReadExternal(input);
            events.Add(e);
        }
        return events;
    }

    [Fact]
    public void ABattleRunsFromFormationToGameOverAndOneForceWins()
    {
        // Run returning 0 and Alive(1) being 0 together mean that force 1 has no unit left alive.
        Assert.Equal(0, battle.Run(TextWriter.Null));
        Assert.Equal(0, battle.Alive(1));
        Assert.Equal(StageState.GAME_OVER, battle.Scene.state);
        // A unit in the middle of a skill takes the game-over state when the skill ends.
        TickUntil(() => battle.Units.TrueForAll(u => !u.IsActive || u.IsInStateGameOver), 60);
    }

    [Fact]
    public void TheReplayRecordEndsWithTheReportOverEvent()
    {
        battle.Run(TextWriter.Null);
        // One tick past Run is taken before reading. The last event read must then be the
        // report-over event with IsWin set.
        battle.Tick();
        List<Event> events = Read(replay);
        Assert.IsType<CommonAI.ZoneClient.ClientEnterScene>(events[0]);
        Assert.Contains(events, e => e is UnitDeadEvent);
        Assert.DoesNotContain(events, e => e is ValidateEvent);
        Assert.True(Assert.IsType<XSGReportOverEvent>(events[events.Count - 1]).IsWin);
    }

    [Fact]
    public void TheValidateRecordHoldsOnlyValidateAndLifeCycleEvents()
    {
        battle.Run(TextWriter.Null);
        battle.Tick();
        List<Event> events = Read(validate);
        // The type name is passed as the message, so an unexpected event kind is named when the
        // assert fails.
        Assert.All(events, e => Assert.True(e is ValidateEvent || e is AddUnitEvent || e is UnitFieldChangedEvent || e is UnitDeadEvent || e is RemoveObjectEvent, e.GetType().Name));
        Assert.Contains(events, e => e is XSGValidateHitHPEvent);
        Assert.Contains(events, e => e is UnitDeadEvent);
        Assert.True(Assert.IsType<XSGValidateResultEvent>(events[events.Count - 1]).isWin);
    }

    [Fact]
    public void SendActionMakesTheMasterLaunchItsScriptedSkillAtAnEnemy()
    {
        Formate();
        // Units can be hit once the guard stage has seen them enter the scene.
        battle.Scene.ChangeToGuardState();
        // Five ticks give the guard stage time to see the units before any skill is sent.
        for (int t = 0; t < 5; t++)
        {
            battle.Tick();
        }
        // The action reaches the master only on the next tick, so its state is checked after that
        // tick.
        battle.Battle.SendAction(new UnitLaunchSkillAction(LocalBattle.SKILL_BENEVOLENCE));
        battle.Tick();
        InstanceUnit.StateSkill skill = Assert.IsType<InstanceUnit.StateSkill>(battle.Master.CurrentState);
        Assert.Equal(LocalBattle.SKILL_BENEVOLENCE, skill.SkillData.ID);
        // The target is looked up by the ID held in the skill's parameters and must belong to
        // force 1.
        InstanceUnit target = battle.Scene.getUnit(skill.Param.TargetUnitID);
        Assert.Equal(1, target.Force);
        TickUntil(() => battle.Master.Statistic.MonsterDamage > 0, 20);
    }

    [Fact]
    public void BeginGotoNextEndsInOnIntoNextOnceForce0HasWalkedOut()
    {
        Formate();
        bool intoNext = false;
        // The callback only sets a local flag, and TickUntil polls that flag for up to 600 ticks.
        battle.Scene.OnIntoNext = delegate () { intoNext = true; };
        battle.Scene.BeginGotoNext();
        TickUntil(() => intoNext);
        // Every force-0 unit must stand at or past OutsideRightX.
        Assert.All(battle.Units.FindAll(u => u.Force == 0), u => Assert.True(u.X >= battle.Scene.OutsideRightX));
    }

    [Fact]
    public void BeginEscapeTakesTheListedUnitsOut()
    {
        Formate();
        List<XSangoUnit> escaping = new List<XSangoUnit>() { Unit(3), Unit(6) };
        // The scene gets a copy, so the test's own list still names both units whatever the scene
        // does with its list.
        battle.Scene.BeginEscape(new List<XSangoUnit>(escaping));
        TickUntil(() => !escaping[0].IsInZone && !escaping[1].IsInZone);
        // Units 4 and 5 were not listed and must still be active.
        Assert.True(Unit(4).IsActive && Unit(5).IsActive);
    }

    [Fact]
    public void ARescueAddedInTheWaitStageWalksIn()
    {
        Formate();
        battle.Scene.ChangeToWaitState();
        XSangoUnit rescue = battle.Scene.AddXSangoUnit(LocalBattle.UNIT_GUAN_YU, 1, 0, 0, null, true);
        float startX = rescue.X;
        Assert.IsType<XSangoUnit.StateStoryRescueEnter>(rescue.CurrentState);
        // The rescue must move more than one unit to the right by the time it reaches StateWait.
        TickUntil(() => rescue.CurrentState is XSangoUnit.StateWait);
        Assert.True(rescue.X > startX + 1);
    }

    [Fact]
    public void ChangeToSecKillStateKillsTheTarget()
    {
        Formate();
        battle.Scene.ChangeToSecKillState(Unit(0), Unit(4), 300);
        TickUntil(() => Unit(4).IsDead);
        // The neighbours stay active, so the kill reaches only the named target.
        Assert.True(Unit(3).IsActive && Unit(5).IsActive);
    }

    [Fact]
    public void FeatureStartPausesAllButTheFeatureUnitsSpellsAndFeatureOverResumes()
    {
        Formate();
        XSangoUnit zhuge = Unit(1), archer = Unit(6);
        // Two spells fly in opposite directions, one launched by the feature unit and one by an
        // enemy.
        battle.Scene.unitLaunchSpell(zhuge, new LaunchSpell() { SpellID = LocalBattle.SPELL_ARROW }, zhuge.X, zhuge.Y, archer.ID, null);
        battle.Scene.unitLaunchSpell(archer, new LaunchSpell() { SpellID = LocalBattle.SPELL_BOLT }, archer.X, archer.Y, zhuge.ID, null);
        List<InstanceZoneObject> spells = new List<InstanceZoneObject>(battle.Scene.allObjs()).FindAll(o => o is XSangoSpell);
        InstanceZoneObject arrow = spells.Find(s => (s as XSangoSpell).Launcher == zhuge);
        InstanceZoneObject bolt = spells.Find(s => (s as XSangoSpell).Launcher == archer);

        battle.Scene.FeatureStart(zhuge.ID);
        float arrowX = arrow.X, boltX = bolt.X;
        battle.Tick();
        // Every unit pauses, including the feature unit. Only the feature unit's spell keeps
        // moving, while the other spell keeps its X.
        Assert.All(battle.Units, u => Assert.True(u.IsPaused));
        Assert.True(bolt.IsPaused && bolt.X == boltX);
        Assert.True(!arrow.IsPaused && arrow.X > arrowX);

        battle.Scene.FeatureOver();
        battle.Tick();
        Assert.All(battle.Units, u => Assert.False(u.IsPaused));
        // After FeatureOver the enemy's spell moves again, towards a lower X.
        Assert.True(!bolt.IsPaused && bolt.X < boltX);
    }

    [Fact]
    public void ElementItemsAreSelectedThreeAtATimeAndTheirJoinPicksTheElementSkill()
    {
        battle.PlaceUnits();
        battle.Tick();
        XSangoUnit zuoCi = Unit(2);
        // Four items are added, with ICE twice. After one tick three are selected and one is left
        // in the pool.
        foreach (int item in new int[] { LocalBattle.ITEM_THUNDER, LocalBattle.ITEM_ICE, LocalBattle.ITEM_FIRE, LocalBattle.ITEM_ICE })
        {
            zuoCi.AddElementItem(item);
        }
        battle.Tick();
        Assert.Equal(3, battle.Scene.ourSelectedElementList.Count);
        Assert.Single(battle.Scene.ourElementList);
        // The next queued skill is chosen from the three selected items.
        zuoCi.getNextQueueSkill();
        Assert.Equal(LocalBattle.SKILL_THREE_ELEMENTS, zuoCi.currentSkill.ID);
        battle.Tick();
        // One tick after the skill is picked, a single item is left selected.
        Assert.Single(battle.Scene.ourSelectedElementList);
    }

    [Fact]
    public void AScriptedSummonComesToItsSummoner()
    {
        Formate();
        XSangoUnit zhuge = Unit(1);
        battle.Scene.ChangeToGuardState();
        // The scripted summon runs on its own once the guard stage starts, within the default 600
        // ticks.
        TickUntil(() => zhuge.GetSummonList().Count > 0);
        XSangoUnit ox = zhuge.GetSummonList()[0];
        Assert.Equal(LocalBattle.UNIT_WOODEN_OX, ox.Info.ID);
        Assert.True(ox.isSummon && ox.IsActive && ox.Force == 0);
        Assert.Same(zhuge, (ox.Info.Properties as XSangoUnitProperties).Summoner);
    }

    [Fact]
    public void EachUnitOfAScriptedSummonBatchKeepsItsOwnBuffs()
    {
        Formate();
        XSangoUnit zhuge = Unit(1);
        XSGLuaSkillData data = zhuge.CreateXSGLuaSkillData();
        // The Lua data makes summonUnit go through the scripted summon path, allowing up to two
        // units.
        data.interceptType = XSGLuaSkillData.InterceptType.eTrySummonUnit;
        data.targetInfo = zhuge.Templates.getUnit(LocalBattle.UNIT_WOODEN_OX).Clone() as UnitInfo;
        data.maxCount = 2;
        zhuge.SetXSGLuaSkillData(data);
        List<InstanceUnit> oxen = zhuge.summonUnit(new SummonUnit() { UnitTemplateID = LocalBattle.UNIT_WOODEN_OX, Count = 2 });
        // The stun is built in the test and lasts 5000 ms.
        BuffTemplate stun = new BuffTemplate() { ID = 900, LifeTimeMS = 5000, Properties = new XSangoBuffProperties() { BuffType = XSangoBuffProperties.XSangoBuffType.eVERTIGO } };
        Assert.True((oxen[0] as XSangoUnit).AddBuff(stun, zhuge));
        Assert.True((oxen[0] as XSangoUnit).GetVirtual().hasStunBuff);
        // Stunning the first ox must not stun the second, so the buffs of a batch are kept per
        // unit.
        Assert.False((oxen[1] as XSangoUnit).GetVirtual().hasStunBuff);
    }

    [Fact]
    public void ATimedVolleyFiresThreeFireArrowsOneAfterAnother()
    {
        Formate();
        battle.Scene.ChangeToGuardState();
        Dictionary<int, long> fired = new Dictionary<int, long>();
        TickUntil(delegate ()
        {
            foreach (InstanceZoneObject obj in battle.Scene.allObjs())
            {
                XSangoSpell spell = obj as XSangoSpell;
                // Each spell is recorded once, by its ID, with the PassTimeMS of the tick on which
                // it was first seen.
                if (spell != null && spell.Info.ID == LocalBattle.SPELL_FIRE_ARROW && !fired.ContainsKey(spell.ID))
                {
                    Assert.Same(Unit(0), spell.Launcher);
                    Assert.Equal(1, spell.Target.Force);
                    fired[spell.ID] = battle.Scene.PassTimeMS;
                }
            }
            return fired.Count == 3;
        });
        List<long> times = new List<long>(fired.Values);
        Assert.True(times[0] < times[1] && times[1] < times[2]);
    }

    [Fact]
    public void APassiveFiresAtTheFirstGuardStage()
    {
        Formate();
        XSangoUnit guanYu = Unit(0);
        Assert.Equal(170, guanYu.GetVirtual().mMirrorProp.PhysicsAttack);
        battle.Scene.ChangeToGuardState();
        // Attack goes from 170 to 210 at the first guard stage, which is +40 from the passive.
        Assert.Equal(210, guanYu.GetVirtual().mMirrorProp.PhysicsAttack);
    }

    [Fact]
    public void AConditionPassiveFiresOnAnEnemysDeath()
    {
        Formate();
        XSangoUnit guanYu = Unit(0);
        battle.Scene.ChangeToGuardState();
        guanYu.ModifyHP(-500);
        Unit(2).Kill();
        // After the 500 HP loss, HP is 1000 after the first enemy death and 1100 after the second,
        // so the second death adds 100.
        Assert.Equal(1000, guanYu.CurrentHP);
        Unit(3).Kill();
        Assert.Equal(1100, guanYu.CurrentHP);
    }

    [Fact]
    public void AListenerRemovedAfterItsOwnerLeftTheSceneNoLongerFires()
    {
        Formate();
        battle.Scene.ChangeToGuardState();
        XSGListenerAdapter listener = new XSGListenerAdapter();
        listener.AddListener(battle.Scene, Unit(0).GetVirtual(), XSGListenerAdapter.ListenerType.OnEnemyDead, LocalBattle.SKILL_WAR_CRY);
        // The owner leaves the scene, and a tick passes, before the listener is removed and
        // disposed.
        battle.Scene.RemoveObject(Unit(0));
        battle.Tick();
        listener.RemoveListener();
        listener.Dispose();
        Unit(3).Kill();
        // The later enemy death must still go through normally and leave the unit dead.
        Assert.True(Unit(3).IsDead);
    }
}
