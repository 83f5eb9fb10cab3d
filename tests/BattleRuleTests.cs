/*
 * Checks the battle rules and the record format end to end. BattleRuleTests builds LocalBattle
 * scenes through Arrange and Duel from Fighter properties, lands hits through Strike, moves time
 * through Ticks, and compares hit points, mana, mirrored properties, hate lists and skill queues
 * with numbers worked out from the formula. BattleRecordTests writes each plug-in property and
 * validate event through an OutputStream on TemplateManager.MessageCodec, reads the bytes into a
 * fresh instance, and writes that copy again to compare bytes. The [Collection("Lua")] attribute
 * puts BattleRuleTests in xUnit's "Lua" collection, whose test classes xUnit runs one after
 * another rather than in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonAI.RTS;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonLang.IO;
using XSangoCommon.Plugin;
using XSangoCommon.Zone;
using Xunit;
using BuffType = XSangoCommon.Plugin.XSangoBuffProperties.XSangoBuffType;
using Status = XSangoCommon.Plugin.XSangoVirtualUnit.UnitBattleStatus;

// The battle rules as the program joins them: units made by XSangoZoneFactory in a LocalBattle
// scene, hits through launchSkill, buffs through AddBuff, time through the scene's ticks; the
// engine hands each step to XSangoFormula and so to each unit's XSangoVirtualUnit.
[Collection("Lua")]
public class BattleRuleTests
{
    /// <summary>
    /// Short name for LocalBattle.SKILL_HACK, which tests launch directly, give skill levels to and
    /// expect in skill queues.
    /// </summary>
    const int HACK = LocalBattle.SKILL_HACK;

    // A battle of the given units (template, force, formation slot, level, properties). With
    // fight set they march in and guard a few ticks, after which they are inside the scene and
    // can be hit.
    static LocalBattle Arrange(bool fight, params (int template, byte force, int slot, int level, XSangoUnitProperties prop)[] units)
    {
        // Each battle gets fresh Setup data and two fresh MemoryStreams, so no state is shared
        // between tests through them.
        LocalBattle b = new LocalBattle(LocalBattle.Setup(), new MemoryStream(), new MemoryStream());
        foreach (var u in units)
        {
            // Units go into b.Units in argument order, which is why tests can use b.Units[0],
            // b.Units[1] and so on for the units they passed in that order.
            b.Units.Add(b.Scene.AddXSangoUnit(u.template, u.level, u.force, u.slot, u.prop));
        }
        if (fight)
        {
            // Formate has to succeed before the guard state is entered; the assertion stops a
            // fight from starting with units that were never placed.
            Assert.True(b.Formate());
            b.Scene.ChangeToGuardState();
            // Ticks runs ceil(ms / TICK_MS) ticks, so this is exactly five ticks.
            Ticks(b, 5 * LocalBattle.TICK_MS);
        }
        return b;
    }

    // Attacker (force 0) and target (force 1) face each other, fighting.
    static LocalBattle Duel(XSangoUnitProperties attacker = null, XSangoUnitProperties target = null)
    {
        // Both units use the same template, slot 4 and level 1 on opposite forces; a null argument
        // becomes a default Fighter.
        return Arrange(true, (LocalBattle.UNIT_REBEL, 0, 4, 1, attacker ?? Fighter()), (LocalBattle.UNIT_REBEL, 1, 4, 1, target ?? Fighter()));
    }

    // 1000 HP, attack 200, defence 40. Its attack interval is too long for the guard AI ever to
    // strike by itself, so every hit is the test's own; and no roll dodges or crits against it
    // (a dodge rate of 0 still dodges a roll of 0, a crit defence rate of 10000 leaves no crit).
    static XSangoUnitProperties Fighter(Action<XSangoUnitProperties> change = null)
    {
        XSangoUnitProperties p = new XSangoUnitProperties();
        p.HP = 1000;
        p.PhysicsAttack = 200;
        p.PhysicsDefense = 40;
        p.LaunchSkillInterval = 1000000;
        p.DodgeRate = -1;
        p.CriticalStrikeDefenseRate = 10000;
        // change runs after the defaults, so it can override any of them, as Fighter(p => p.HP =
        // 100) does.
        if (change != null)
        {
            change(p);
        }
        return p;
    }

    /// <summary>
    /// The buff's ID is the numeric value of its type, so two buffs of one type share an ID unless
    /// the caller changes it; EffectValue carries the effect, such as the armour added or the
    /// shield pool.
    /// </summary>
    static BuffTemplate Buff(BuffType type, int lifeTimeMS, int effect)
    {
        BuffTemplate buff = new BuffTemplate();
        buff.ID = (int)type;
        buff.LifeTimeMS = lifeTimeMS;
        buff.Properties = new XSangoBuffProperties() { BuffType = type, EffectValue = effect };
        return buff;
    }

    /// <summary>
    /// t counts up while t * TICK_MS &lt; ms, so the number of ticks is the smallest count that
    /// covers ms; for ms = 0 no tick runs.
    /// </summary>
    static void Ticks(LocalBattle b, int ms)
    {
        for (int t = 0; t * LocalBattle.TICK_MS < ms; t++)
        {
            b.Tick();
        }
    }

    // attacker launches its base skill at target, and the skill runs to its end. Gives the hit
    // points target lost, or null when the engine refused the launch.
    static int? Strike(LocalBattle b, XSangoUnit attacker, XSangoUnit target)
    {
        // The hit points are read before the launch, so the result counts only what this skill and
        // any ticks during it took.
        int hp = target.CurrentHP;
        // The base skill from the attacker's template is aimed at the target's id and its position
        // at this moment.
        InstanceUnit.StateSkill skill = attacker.launchSkill(attacker.Info.BaseSkillID.SkillID,
            new InstanceUnit.LaunchSkillParam(target.ID, new Vector2(target.X, target.Y), false, 0));
        // The stun test relies on this null: a stunned unit's launch is refused.
        if (skill == null)
        {
            return null;
        }
        // Up to 100 ticks run while the skill state is not done; if the cap is reached, the loss
        // so far is still returned.
        for (int t = 0; t < 100 && !skill.IsDone; t++)
        {
            b.Tick();
        }
        // 0 means the skill ended without a loss, as for a miss, a dodge, an immunity or a shield
        // that took all of it.
        return hp - target.CurrentHP;
    }

    [Fact]
    public void ANormalAttackDealsThreeQuartersOfThePhysicalDamageLeftByDefence()
    {
        LocalBattle b = Duel();
        // 200 attack less 40 defence is 160, and 75 of each 100 of that is 120, the per-hit loss
        // that later tests reuse.
        Assert.Equal((200 - 40) * 75 / 100, Strike(b, b.Units[0], b.Units[1]));
    }

    [Fact]
    public void AHitMissesAboveTheHitRateAndIsDodgedWithinTheDodgeRate()
    {
        // Hit rate 0 counts as the 2500 floor (GetMinHitRateLimit): rolls above it miss, and
        // every roll within it is dodged, so no hit lands.
        LocalBattle b = Duel(Fighter(p => p.HitRate = 0), Fighter(p => p.DodgeRate = 10000));
        // The virtual units are used to roll IsMissHit directly, away from any skill.
        XSangoVirtualUnit attacker = b.Units[0].GetVirtual(), hitter = b.Units[1].GetVirtual();
        // No hit lands when it is carried by a skill either.
        Assert.Equal(0, Strike(b, b.Units[0], b.Units[1]));
        // 1000 rolls with no attack source, each giving the battle status of one roll.
        List<Status> rolls = Enumerable.Range(0, 1000).Select(i => XSGFormulaHelper.GetInstance().IsMissHit(attacker, hitter, null)).ToList();
        Assert.Contains(Status.eMiss, rolls);
        Assert.Contains(Status.eDodge, rolls);
        // eNone would mean a roll that was neither a miss nor a dodge; none of the 1000 rolls may
        // give it.
        Assert.DoesNotContain(Status.eNone, rolls);
    }

    [Fact]
    public void AForcedCritDealsTheCritDamageRate()
    {
        LocalBattle b = Duel();
        // The flag is set just before the strike, so the strike's one hit takes it: 120 * 15000 /
        // 10000 = 180.
        b.Units[0].SetMustCritNextAction();
        // No roll crits against the target, so the crit is the forced one: 15000 of 10000.
        Assert.Equal((200 - 40) * 75 / 100 * 15000 / 10000, Strike(b, b.Units[0], b.Units[1]));
    }

    [Fact]
    public void AStatBuffChangesTheMirroredValueUntilItEnds()
    {
        LocalBattle b = Duel();
        XSangoVirtualUnit target = b.Units[1].GetVirtual();
        // An armour buff of +30 for 330 ms, sent by the attacker.
        Assert.True(b.Units[1].AddBuff(Buff(BuffType.eARMOR, 330, 30), b.Units[0]));
        // The buff changes only the mirrored properties, 40 + 30 = 70; the unit's own mProp keeps
        // its base 40.
        Assert.Equal(70, target.mMirrorProp.PhysicsDefense);
        Assert.Equal(40, target.mProp.PhysicsDefense);
        // After 330 ms the buff has run out and the mirror falls back to the base value.
        Ticks(b, 330);
        Assert.Equal(40, target.mMirrorProp.PhysicsDefense);
    }

    [Fact]
    public void APurgeTakesOffADispellableDebuffAndLeavesOneThatIsNot()
    {
        LocalBattle b = Duel();
        XSangoUnit target = b.Units[1];
        // Both are -10 armour debuffs that last 30 s; only the first can be dispelled.
        BuffTemplate dispellable = Buff(BuffType.eARMOR, 30000, -10), lasting = Buff(BuffType.eARMOR, 30000, -10);
        (dispellable.Properties as XSangoBuffProperties).IsDispelable = true;
        (dispellable.Properties as XSangoBuffProperties).IsDebuff = true;
        (lasting.Properties as XSangoBuffProperties).IsDebuff = true;
        // A different ID keeps the second buff from counting as the same template and replacing
        // the first, so both apply.
        lasting.ID++;
        Assert.True(target.AddBuff(dispellable, b.Units[0]));
        Assert.True(target.AddBuff(lasting, b.Units[0]));
        // 40 - 10 - 10 = 20 with both debuffs on.
        Assert.Equal(20, target.GetVirtual().mMirrorProp.PhysicsDefense);
        // The purge is sent by the target to itself.
        Assert.True(target.AddBuff(Buff(BuffType.ePURGE, 30000, 0), target));
        // Only the dispellable debuff is taken off: 40 - 10 = 30.
        Assert.Equal(30, target.GetVirtual().mMirrorProp.PhysicsDefense);
    }

    [Fact]
    public void ADamageOverTimeBuffHurtsAtEachHitWhileItLasts()
    {
        LocalBattle b = Duel();
        XSangoUnit target = b.Units[1];
        // 100 damage per hit, one hit every 500 ms, for 1500 ms in all.
        BuffTemplate bleed = Buff(BuffType.eBLEED, 1500, 100);
        bleed.HitIntervalMS = 500;
        // A physical HitAttack makes the target's defence count against each hit.
        bleed.HitAttack = new AttackInfo() { Properties = new XSangoAttackProperties() { attackPropType = XSangoAttackProperties.XSangoAttackPropType.PHYSICAL } };
        int hp = target.CurrentHP;
        Assert.True(target.AddBuff(bleed, b.Units[0]));
        // Each 500 ms adds one more hit of 100 - 40 = 60: losses of 60, 120 and 180.
        for (int hit = 1; hit <= 3; hit++)
        {
            Ticks(b, 500);
            // Bleed is physical: 100 less the target's defence of 40.
            Assert.Equal(hp - 60 * hit, target.CurrentHP);
        }
        // At 2000 ms the 1500 ms lifetime has passed, so no fourth hit lands and the loss stays at
        // 180.
        Ticks(b, 500);
        Assert.Equal(hp - 180, target.CurrentHP);
    }

    [Fact]
    public void AStunnedUnitCannotLaunchUntilTheStunEnds()
    {
        LocalBattle b = Duel();
        XSangoUnit attacker = b.Units[0], target = b.Units[1];
        // The stun buff is added by id, with the attacker's virtual unit as its sender.
        Assert.True(target.AddUnitBuff(attacker.GetVirtual(), LocalBattle.BUFF_STUN, 0, 0));
        Assert.True(target.IsStun);
        // The stunned unit tries to strike back; its launch is refused, so Strike gives null.
        Assert.Null(Strike(b, target, attacker));
        // After 1000 ms the stun has worn off.
        Ticks(b, 1000);
        Assert.False(target.IsStun);
        // Once free, the unit's strike deals the normal 120.
        Assert.Equal(120, Strike(b, target, attacker));
    }

    [Fact]
    public void ASilencedUnitGuardsWithItsNormalSkillOnly()
    {
        // A Guan Yu unit, the template that has the fire volley and slash skills here, faces one
        // rebel, both fighting.
        LocalBattle b = Arrange(true, (LocalBattle.UNIT_GUAN_YU, 0, 4, 1, Fighter()), (LocalBattle.UNIT_REBEL, 1, 4, 1, Fighter()));
        XSangoUnit unit = b.Units[0];
        // The fire volley is asked for; one tick later it is the skill under way.
        unit.LaunchSkill(LocalBattle.SKILL_FIRE_VOLLEY);
        b.Tick();
        Assert.Equal(LocalBattle.SKILL_FIRE_VOLLEY, unit.currentSkill.ID);
        // The silence is sent by the enemy unit.
        Assert.True(unit.AddBuff(Buff(BuffType.eNOMAGIC, 1000, 0), b.Units[1]));
        b.Tick();
        // On the next tick the unit is on its slash skill, so the fire volley did not go on under
        // the silence.
        Assert.Equal(LocalBattle.SKILL_SLASH, unit.currentSkill.ID);
    }

    [Fact]
    public void ASilenceCutsOffAMagicCastUnderWayBeforeItHits()
    {
        LocalBattle b = Duel();
        XSangoUnit caster = b.Units[0], target = b.Units[1];
        // HACK is launched directly; its SkillData is then marked MAGIC, which makes this cast one
        // that a silence can cut off.
        InstanceUnit.StateSkill cast = caster.launchSkill(HACK, new InstanceUnit.LaunchSkillParam(target.ID, new Vector2(target.X, target.Y), false, 0));
        (cast.SkillData.Properties as XSangoSkillProperties).SkillProp = XSangoAttackProperties.XSangoAttackPropType.MAGIC;
        // One tick puts the cast under way before the silence arrives.
        b.Tick();
        // The silence is sent by the target to the caster.
        Assert.True(caster.AddBuff(Buff(BuffType.eNOMAGIC, 1000, 0), target));
        // Adding the silence ends the cast at once.
        Assert.True(cast.IsDone);
        // 600 ms later the target still has its full 1000 HP, so the cast never hit.
        Ticks(b, 600);
        Assert.Equal(1000, target.CurrentHP);
    }

    [Fact]
    public void ATauntedUnitAttacksTheTaunterAndNotTheNearestEnemy()
    {
        // The first unit's interval of 100 lets its guard AI strike by itself; the two enemies
        // stand at slots 4 and 8, and the one at slot 4 is the nearest.
        LocalBattle b = Arrange(true, (LocalBattle.UNIT_REBEL, 0, 4, 1, Fighter(p => p.LaunchSkillInterval = 100)),
            (LocalBattle.UNIT_REBEL, 1, 4, 1, Fighter()), (LocalBattle.UNIT_REBEL, 1, 8, 1, Fighter()));
        XSangoUnit unit = b.Units[0], nearest = b.Units[1], taunter = b.Units[2];
        // The taunt lasts 30 s and has EffectTimes set to 10000.
        BuffTemplate taunt = Buff(BuffType.eSCOFF, 30000, 0);
        (taunt.Properties as XSangoBuffProperties).EffectTimes = 10000;
        // The taunter sends the taunt, which makes it the unit's forced target.
        Assert.True(unit.AddBuff(taunt, taunter));
        // Ticks run until the taunter is first hit, at most 300 of them.
        for (int t = 0; t < 300 && taunter.CurrentHP == 1000; t++)
        {
            b.Tick();
        }
        // The first hit of 120 falls on the taunter, and the nearest enemy is never touched.
        Assert.Equal(1000 - 120, taunter.CurrentHP);
        Assert.Equal(1000, nearest.CurrentHP);
    }

    [Fact]
    public void AnEnemyDroppedFromTheHateListLeavesItAndADeadOneIsPurged()
    {
        // Without fight the units are never placed or set to guard; only the hate list is worked
        // on.
        LocalBattle b = Arrange(false, (LocalBattle.UNIT_REBEL, 0, 4, 1, Fighter()),
            (LocalBattle.UNIT_REBEL, 1, 4, 1, Fighter()), (LocalBattle.UNIT_REBEL, 1, 8, 1, Fighter()));
        XSangoHateSystem hate = b.Units[0].mHateSystem;
        hate.AddEnemyUnit(b.Units[1]);
        hate.AddEnemyUnit(b.Units[2]);
        // The enemy about to be removed is also made the current target.
        hate.targetInsUnit = b.Units[1];
        // Removing the current target from the list is the case under test.
        hate.RemoveEnemyUnit(b.Units[1]);
        // The second enemy dies without being removed from the list.
        b.Units[2].Kill();
        // The refresh drops the dead enemy.
        hate.FreshHateList();
        // Both enemies are gone from the list, and the current target is cleared.
        Assert.Empty(hate.GetEnemyUnitList());
        Assert.Null(hate.targetInsUnit);
    }

    [Fact]
    public void APhysicalImmunityTakesNoPhysicalHitOrBuff()
    {
        LocalBattle b = Duel();
        XSangoUnit attacker = b.Units[0], target = b.Units[1];
        // The target grants itself the physical immunity.
        Assert.True(target.AddBuff(Buff(BuffType.eIMP, 30000, 0), target));
        // The physical strike takes nothing.
        Assert.Equal(0, Strike(b, attacker, target));
        // BuffPropType marks the bleed as physical, so the immunity covers it too.
        BuffTemplate bleed = Buff(BuffType.eBLEED, 1000, 100);
        (bleed.Properties as XSangoBuffProperties).BuffPropType = XSangoAttackProperties.XSangoAttackPropType.PHYSICAL;
        // AddBuff refuses the buff and returns false.
        Assert.False(target.AddBuff(bleed, attacker));
    }

    [Fact]
    public void AShieldAbsorbsDamageUntilItsPoolIsUsedUp()
    {
        LocalBattle b = Duel();
        XSangoUnit attacker = b.Units[0], target = b.Units[1];
        // The shield has a pool of 100.
        Assert.True(target.AddBuff(Buff(BuffType.eSHP, 30000, 100), target));
        // The first hit of 120 uses up the whole pool, and only 120 - 100 = 20 goes through.
        Assert.Equal(120 - 100, Strike(b, attacker, target));
        // With the pool used up, the next hit deals the full 120.
        Assert.Equal(120, Strike(b, attacker, target));
    }

    [Fact]
    public void AnHpLockKeepsTheUnitAtItsValue()
    {
        // The target has 100 HP, so one hit of 120 would kill it.
        LocalBattle b = Duel(null, Fighter(p => p.HP = 100));
        XSangoUnit target = b.Units[1];
        // The lock keeps its hit points from falling under 50.
        Assert.True(target.AddBuff(Buff(BuffType.eHPLOCK, 30000, 50), target));
        // The target loses only 100 - 50 = 50 and stays alive.
        Assert.Equal(50, Strike(b, b.Units[0], target));
        Assert.False(target.IsDead);
    }

    [Fact]
    public void AKillGivesTheKillerItsRewardMP()
    {
        // A target with 100 HP dies from the one hit of 120.
        LocalBattle b = Duel(Fighter(p => p.KillRewardMP = 50), Fighter(p => p.HP = 100));
        XSangoUnit killer = b.Units[0];
        Strike(b, killer, b.Units[1]);
        Assert.True(b.Units[1].IsDead);
        // The expected mana is the killer's 300 at the start plus the reward of 50.
        Assert.Equal(300 + 50, killer.CurrentMP);
    }

    [Fact]
    public void ADebuffIsResistedByTheLevelGapBetweenItsSkillAndTheTarget()
    {
        // The skill's level is its open level (one under 20 counts as 0) plus its own: 20 + 10.
        LocalBattle b = Arrange(false,
            (LocalBattle.UNIT_REBEL, 0, 4, 1, Fighter(p => p.SkillInfo.Add(new SkillLevelData() { skillID = HACK, skillLv = 10, skillOpenLv = 20 }))),
            (LocalBattle.UNIT_REBEL, 1, 4, 30, Fighter()), (LocalBattle.UNIT_REBEL, 1, 0, 43, Fighter()));
        // The attacker's HACK has skill level 10 with open level 20, which counts as 30; the
        // targets are at levels 30 and 43.
        XSangoVirtualUnit attacker = b.Units[0].GetVirtual();
        // fromSkillID ties the source to HACK, so the attacker's level of that skill is used.
        AttackSource source = new AttackSource() { Attack = new AttackInfo() { Properties = new XSangoAttackProperties() { fromSkillID = HACK } } };
        // Counts how many of 200 rolls resist the debuff against one target.
        Func<XSangoUnit, int> resisted = hitter => Enumerable.Range(0, 200).Count(i => XSGFormulaHelper.GetInstance().IsMissDebuff(attacker, hitter.GetVirtual(), source));
        // At the target's level it always lands; 13 levels below counts as the table's last
        // gap, 12, which lands only on rolls up to 500 of 10000.
        Assert.Equal(0, resisted(b.Units[1]));
        // Landing only on rolls up to 500 of 10000 leaves about 5%, some 10 of 200, so about 190
        // are resisted; 150 to 200 leaves room for chance.
        Assert.InRange(resisted(b.Units[2]), 150, 200);
        // A resist rate of 10000 resists every roll.
        Assert.True(XSGFormulaHelper.GetInstance().IsRateMissDebuff(attacker, b.Units[1].GetVirtual(), source, 10000));
    }

    [Fact]
    public void TheCritRateIsHeldBetweenNoneAndTheCritRateLimit()
    {
        // The attacker's crit rate of 20000 is over the limit; one target has no crit defence and
        // the other a defence of 30000.
        LocalBattle b = Arrange(false,
            (LocalBattle.UNIT_REBEL, 0, 4, 1, Fighter(p => { p.CriticalStrike = 0; p.CriticalStrikeRate = 20000; })),
            (LocalBattle.UNIT_REBEL, 1, 4, 1, Fighter(p => p.CriticalStrikeDefenseRate = 0)),
            (LocalBattle.UNIT_REBEL, 1, 0, 1, Fighter(p => p.CriticalStrikeDefenseRate = 30000)));
        XSangoVirtualUnit attacker = b.Units[0].GetVirtual();
        // Counts crits in 1000 rolls, with no attack source.
        Func<XSangoUnit, int> crits = hitter => Enumerable.Range(0, 1000).Count(i => XSGFormulaHelper.GetInstance().IsCritical(attacker, hitter.GetVirtual(), null));
        // A rate of 20000 is held to the limit from skillTemplate.lua, 6600 of 10000.
        Assert.Equal(6600, XSGFormulaHelper.GetInstance().MaxCritRateLimit);
        // 6600 of 10000 over 1000 rolls gives about 660 crits; 550 to 770 leaves room for chance.
        Assert.InRange(crits(b.Units[1]), 550, 770);
        // Below 0 no roll crits.
        Assert.Equal(0, crits(b.Units[2]));
    }

    [Fact]
    public void ChangeBuffLifetimeScalesTheBuffsThatAllowIt()
    {
        // A single unit that never fights, buffing itself.
        LocalBattle b = Arrange(false, (LocalBattle.UNIT_REBEL, 0, 4, 1, Fighter()));
        XSangoUnit unit = b.Units[0];
        // 10000 + 5000: lifetimes grow by half.
        Assert.True(unit.AddBuff(Buff(BuffType.ChangeBuffLifetime, 30000, 5000), unit));
        // Both are 1000 ms buffs; only the scaled one allows its lifetime to change.
        BuffTemplate scaled = Buff(BuffType.eARMOR, 1000, 0), kept = Buff(BuffType.eDODGE, 1000, 0);
        (scaled.Properties as XSangoBuffProperties).IsChangeLifetime = true;
        // AddBuff writes the scaled lifetime back into the template passed in, which is what the
        // assertions below read.
        unit.AddBuff(scaled, unit);
        unit.AddBuff(kept, unit);
        // 1000 * 15000 / 10000 = 1500; the buff without the flag keeps 1000.
        Assert.Equal(1500, scaled.LifeTimeMS);
        Assert.Equal(1000, kept.LifeTimeMS);
        // A long lifetime is scaled without overflow.
        BuffTemplate lasting = Buff(BuffType.eCRIT_RESIST, 200000, 0);
        (lasting.Properties as XSangoBuffProperties).IsChangeLifetime = true;
        unit.AddBuff(lasting, unit);
        // 200000 * 15000 is 3,000,000,000, over the int maximum of 2,147,483,647, yet the result
        // is the exact 300000.
        Assert.Equal(300000, lasting.LifeTimeMS);
        // 10000 - 9999 = 1 would make it 0 ms; it keeps 1.
        Assert.True(unit.AddBuff(Buff(BuffType.ChangeBuffLifetime, 30000, -9999), unit));
        BuffTemplate shortest = Buff(BuffType.eCRIT, 1000, 0);
        (shortest.Properties as XSangoBuffProperties).IsChangeLifetime = true;
        unit.AddBuff(shortest, unit);
        // 1000 * 1 / 10000 rounds down to 0; the lifetime is held at 1 instead.
        Assert.Equal(1, shortest.LifeTimeMS);
    }

    [Fact]
    public void TheSkillQueueIsBuiltFromTheActiveSkillsAndTheirAwakeReplacements()
    {
        // Fresh ids for one unit template and three extra skills.
        const int AWAKE = 7001, ALWAYS = 7002, BIG = 7003, UNIT = 7000;
        LocalBattle b = Arrange(false);
        TemplateManager templates = b.Battle.DataRoot.Templates;
        // AWAKE is a small skill that replaces the fire volley, ALWAYS is always active, and BIG
        // is a big skill.
        templates.AddSkill(new SkillTemplate() { ID = AWAKE, Properties = new XSangoSkillProperties() { SkillType = XSangoSkillType.SmallSkill, awakeReplaceSkillID = LocalBattle.SKILL_FIRE_VOLLEY } });
        templates.AddSkill(new SkillTemplate() { ID = ALWAYS, Properties = new XSangoSkillProperties() { SkillType = XSangoSkillType.SmallSkill, IsAlwaysActive = true } });
        templates.AddSkill(new SkillTemplate() { ID = BIG, Properties = new XSangoSkillProperties() { SkillType = XSangoSkillType.BigSkill } });
        // UnitInfo.Clone gives the copy its own Skills list, so adding skills below leaves the
        // rebel template as it was.
        UnitInfo info = templates.getUnit(LocalBattle.UNIT_REBEL).Clone() as UnitInfo;
        info.ID = UNIT;
        // These skills follow the rebel's own skills in the template's order.
        foreach (int id in new int[] { LocalBattle.SKILL_FIRE_VOLLEY, LocalBattle.SKILL_WOODEN_OX, LocalBattle.SKILL_WAR_CRY, AWAKE, ALWAYS, BIG })
        {
            info.Skills.Add(new LaunchSkill(id));
        }
        templates.AddUnit(info);

        // The first unit has no active or queue list.
        b.Units.Add(b.Scene.AddXSangoUnit(UNIT, 1, 0, 4, Fighter()));
        // The second unit names its active skills and its queue as comma-separated ids.
        b.Units.Add(b.Scene.AddXSangoUnit(UNIT, 1, 0, 3, Fighter(p => { p.LaunchSkillActive = "1101,2001"; p.LaunchSkillQueue = "1101,2001,1102"; })));
        // Without lists every normal and small skill is active and queued in template order;
        // passive and big skills are neither.
        int[] all = { HACK, LocalBattle.SKILL_FIRE_VOLLEY, LocalBattle.SKILL_WOODEN_OX, AWAKE, ALWAYS };
        Assert.Equal(all, b.Units[0].launchSkillActive);
        Assert.Equal(all, b.Units[0].launchSkillQueue);
        // With lists: the named skills, the always active one, and the awake skill whose skill it
        // replaces is active; the queue keeps the active ones it names, with the replacement.
        Assert.Equal(new int[] { LocalBattle.SKILL_FIRE_VOLLEY, HACK, ALWAYS, AWAKE }, b.Units[1].launchSkillActive);
        Assert.Equal(new int[] { AWAKE, HACK }, b.Units[1].launchSkillQueue);
        // The replacement table maps the fire volley to its awake skill.
        Assert.Equal(AWAKE, b.Units[1].awakeReplaceSkillDic[LocalBattle.SKILL_FIRE_VOLLEY]);
        // Reborn, it queues the replacement again.
        b.Units[1].Info.RebirthTimeMS = 100;
        // A 100 ms rebirth time brings the unit back within the 200 ms that follow.
        b.Units[1].Kill();
        Ticks(b, 200);
        Assert.False(b.Units[1].IsDead);
        // Only which skills are queued is compared after rebirth, so both sides are sorted.
        Assert.Equal(new int[] { HACK, AWAKE }, b.Units[1].launchSkillQueue.OrderBy(id => id));
        // A skill change takes the base skill it is given.
        b.Units[0].InitSkills(new LaunchSkill(LocalBattle.SKILL_SLASH), new List<LaunchSkill>() { new LaunchSkill(LocalBattle.SKILL_FIRE_VOLLEY) });
        // The queue now starts with the given base skill, followed by the given list.
        Assert.Equal(new int[] { LocalBattle.SKILL_SLASH, LocalBattle.SKILL_FIRE_VOLLEY }, b.Units[0].launchSkillQueue);
    }

    [Fact]
    public void AFullManaUnitWithNoSkillQueuedLaunchesItsBigSkill()
    {
        // An empty battle; the fire volley is made a big skill in the shared templates before any
        // unit is added.
        LocalBattle b = Arrange(false);
        (b.Battle.DataRoot.Templates.getSkill(LocalBattle.SKILL_FIRE_VOLLEY).Properties as XSangoSkillProperties).SkillType = XSangoSkillType.BigSkill;
        // The queue names no active skill, so it is empty.
        b.Units.Add(b.Scene.AddXSangoUnit(LocalBattle.UNIT_GUAN_YU, 1, 0, 4, Fighter(p => { p.LaunchSkillQueue = "9999"; p.MP = 1000; })));
        // One enemy at slot 1 on the other force.
        b.Units.Add(b.Scene.AddXSangoUnit(LocalBattle.UNIT_REBEL, 1, 1, 4, Fighter()));
        Assert.True(b.Formate());
        b.Scene.ChangeToGuardState();
        // Auto launch lets the guard AI choose the skill, here with full mana and nothing queued.
        b.Units[0].SetAutoLaunchSkill(true);
        b.Tick();
        // One tick in, the big skill is the skill under way.
        Assert.Equal(LocalBattle.SKILL_FIRE_VOLLEY, b.Units[0].currentSkill.ID);
        // Ticks run until the enemy is first hit, at most 300 of them.
        for (int t = 0; t < 300 && b.Units[1].CurrentHP == 1000; t++)
        {
            b.Tick();
        }
        Assert.True(b.Units[1].CurrentHP < 1000);
    }

    [Fact]
    public void ASelfCancellingSkillIsCutOffWhenItsTargetLeavesTheScene()
    {
        // The caster's interval of 100 lets its guard AI start HACK by itself.
        LocalBattle b = Duel(Fighter(p => p.LaunchSkillInterval = 100));
        XSangoUnit caster = b.Units[0], target = b.Units[1];
        (b.Battle.DataRoot.Templates.getSkill(HACK).Properties as XSangoSkillProperties).IsCancelSelf = true;
        // Ticks run until the caster is in a skill state, at most 300 of them.
        for (int t = 0; t < 300 && !(caster.CurrentState is InstanceUnit.StateSkill); t++)
        {
            b.Tick();
        }
        // Assert.IsType fails when the caster never reached a skill state, and otherwise gives
        // back that state.
        InstanceUnit.StateSkill cast = Assert.IsType<InstanceUnit.StateSkill>(caster.CurrentState);
        // The target leaves at the end of the first tick; the second finds it gone.
        b.Scene.RemoveObject(target);
        b.Tick();
        b.Tick();
        // The self-cancelling cast is done once the second tick finds the target gone.
        Assert.True(cast.IsDone);
    }

    [Fact]
    public void ACopyOfBuiltPropertiesKeepsItsSkillLevelsAndBuildsAgain()
    {
        // HACK has skill level 10 and open level 20.
        XSangoUnitProperties prop = Fighter(p => p.SkillInfo.Add(new SkillLevelData() { skillID = HACK, skillLv = 10, skillOpenLv = 20 }));
        // The properties are built before copying, so the copy starts out built.
        prop.InitUnitPropertiesData();
        XSangoUnitProperties copy = prop.Clone() as XSangoUnitProperties;
        // The copy already has the open level without being built again.
        Assert.Equal(20, copy.GetSkillOpenLv(HACK));
        copy.InitUnitPropertiesData();
        // Building the copy again keeps both levels as they were.
        Assert.Equal((10, 20), (copy.GetUnitSkillLv(HACK), copy.GetSkillOpenLv(HACK)));
    }
}

// What the game writes to its streams reads back the same: written again, the copy gives the
// same bytes.
public class BattleRecordTests
{
    /// <summary>
    /// Compares bytes rather than fields: a field that is neither written nor read back passes
    /// unnoticed.
    /// </summary>
    static void AssertRoundTrip(IExternalizable value)
    {
        byte[] bytes = Write(value);
        // Activator.CreateInstance needs a public parameterless constructor on each type passed
        // in.
        IExternalizable copy = Activator.CreateInstance(value.GetType()) as IExternalizable;
        // The reader uses the same MessageCodec as the writer, so message type ids map back to the
        // same types.
        copy.ReadExternal(new InputStream(new MemoryStream(bytes), TemplateManager.MessageCodec));
        Assert.Equal(bytes, Write(copy));
    }

    static byte[] Write(IExternalizable value)
    {
        MemoryStream stream = new MemoryStream();
        value.WriteExternal(new OutputStream(stream, TemplateManager.MessageCodec));
        return stream.ToArray();
    }

    /// <summary>
    /// Many fields are set away from their defaults, so a field dropped in writing or reading shows
    /// up as a byte difference.
    /// </summary>
    static XSangoUnitProperties Unit()
    {
        XSangoUnitProperties p = new XSangoUnitProperties() { HP = 1500, HPMax = 1800, PhysicsAttack = 170, DodgeRate = 300, ImmuneState = "101,103", LaunchSkillQueue = "1101,1001", ChangeBuffLifetime = 12000, ExtraReduceDamage = 500, IsFemale = true, MakeAvatarSkillQueue = "1102" };
        p.SkillInfo.Add(new SkillLevelData() { skillID = 1101, skillLv = 7 });
        return p;
    }

    [Fact]
    public void PropertiesWriteAndReadBackEqual()
    {
        // One instance of each plug-in property type, with its enums and flags set away from their
        // defaults.
        IExternalizable[] all =
        {
            Unit(),
            new XSangoBuffProperties() { BuffType = XSangoBuffProperties.XSangoBuffType.eSHP, BuffPropType = XSangoAttackProperties.XSangoAttackPropType.MAGIC, EffectValue = 250, EffectTimes = 3, IsDebuff = true, TriggerType = XSangoBuffProperties.XSGTriggerType.eOnUnitDead, IsChangeLifetime = true },
            new XSangoSkillProperties() { SkillType = XSangoSkillType.BigSkill, SkillProp = XSangoAttackProperties.XSangoAttackPropType.MAGIC, BuilletTime = 800, IsConsumeMP = false, elementJoinType = ElementJoinType.IceFireThunder, awakeReplaceSkillID = 1101 },
            new XSangoAttackProperties() { fromSkillID = 1101, fromXSGSkillTemplateID = 3, attackPropType = XSangoAttackProperties.XSangoAttackPropType.MAGIC, isDamage = false, buffFunctionName = "ATKCB_1101" },
            new XSangoSpellProperties() { HeightOffset = 1.5f, WidthOffset = -0.25f },
            new XSangoItemProperties() { elementType = ElementType.Thunder },
            new XSangoSceneProperties(),
        };
        foreach (IExternalizable value in all)
        {
            AssertRoundTrip(value);
        }
    }

    [Fact]
    public void ValidateEventsWriteAndReadBackEqual()
    {
        // A formation event holding one unit, whose own properties go along with it.
        XSGValidateFormationEvent formation = new XSGValidateFormationEvent() { copyBuff = 2 };
        formation.ourValidateUnitList.Add(new XSGValidateUnitInfo() { templateID = 101, index = 1, level = 30, star = 3, combateScore = 900, prop = Unit() });
        XSGValidateHitHPEvent hit = new XSGValidateHitHPEvent() { ObjectID = 4, damage = 120, attackUnitID = 3, IsSkill = true, attackSkillID = 1101, IsBuff = true, attackBuffID = 503 };
        XSGValidateHPEvent hp = new XSGValidateHPEvent() { ObjectID = 4 };
        // Each SetMaskValue sets a mask bit and stores the value; the assertion below checks which
        // field gets it.
        hp.SetMaskValue(XSGValidateHPEvent.HPChange.Lock, 50);
        hp.SetMaskValue(XSGValidateHPEvent.HPChange.Set, 80);
        XSGValidateMPEvent mp = new XSGValidateMPEvent() { ObjectID = 3 };
        mp.SetMaskValue(XSGValidateMPEvent.MPChange.KillReward, 350);
        mp.SetMaskValue(XSGValidateMPEvent.MPChange.Skill, 40);
        XSGValidatePropertyEvent property = new XSGValidatePropertyEvent() { ObjectID = 4 };
        // The mask is built from one bit per BaseProperty value, shifted on a long; the values for
        // those bits are copied from Unit().
        property.SetChangeProperty((1L << (int)XSGValidatePropertyEvent.BaseProperty.PhysicsAttack) | (1L << (int)XSGValidatePropertyEvent.BaseProperty.ImmuneState)
            | (1L << (int)XSGValidatePropertyEvent.BaseProperty.ChangeBuffLifetime) | (1L << (int)XSGValidatePropertyEvent.BaseProperty.IsLaunchSkillAwardMP), Unit());
        // This event gets its values one by one rather than copied from a unit.
        XSGValidatePropertyEvent unique = new XSGValidatePropertyEvent() { ObjectID = 4 };
        unique.SetMaskValue(XSGValidatePropertyEvent.BaseProperty.PhysicsAttack, 190);
        unique.SetMaskValue(XSGValidatePropertyEvent.BaseProperty.DodgeRate, 400);
        // Each value goes to the property it names, and the copied ones come from the unit.
        Assert.Equal((50, 80, 350, 40), (hp.lockHP, hp.setHP, mp.killRewardMP, mp.skillMP));
        Assert.Equal((190, 400, "101,103"), (unique.PhysicsAttack, unique.DodgeRate, property.ImmuneState));
        XSGValidateSkill skill = new XSGValidateSkill() { ObjectID = 3, launchSkillID = 1101 };
        // Three mask bits are set, and the lists that follow fill the data that goes with them.
        skill.mask.Set((int)XSGValidateSkill.Skill.Init, true);
        skill.mask.Set((int)XSGValidateSkill.Skill.ActiveQueue, true);
        skill.mask.Set((int)XSGValidateSkill.Skill.Next, true);
        skill.skillInfo.Add(new SkillLevelData() { skillID = 1101, skillLv = 7 });
        skill.skillActiveList.AddRange(new int[] { 1001, 1101 });
        skill.skillQueueList.AddRange(new int[] { 1101, 1001 });
        // One instance of each validate event type; the assertion below compares this set with all
        // ValidateEvent types in that assembly that are not interfaces.
        IExternalizable[] all =
        {
            new XSGValidateAbsorbHPEvent() { ObjectID = 3, hp = 60, damage = 400, AbsorbHP = 1500 },
            formation,
            hit,
            hp,
            new XSGValidateLockHPEvent() { ObjectID = 4, hp = 70 },
            new XSGValidateMirrorPropEvent() { ObjectID = 4, mirrorProp = Unit() },
            mp,
            property,
            new XSGValidateReboundHPEvent() { ObjectID = 3, hp = 9, damage = 300, ReboundPhyAtt = 300 },
            new XSGValidateResultEvent() { isWin = true },
            skill,
            new XSGValidateSoloEvent() { ourTemplateID = 101, enemyTemplateID = 201, isSoloOver = true, ourRemainHP = 300, enemyRemainHP = 0 },
        };
        // Every validate event of the game is here.
        Assert.Equal(typeof(ValidateEvent).Assembly.GetTypes().Where(t => !t.IsInterface && typeof(ValidateEvent).IsAssignableFrom(t)).OrderBy(t => t.Name),
            all.Select(e => e.GetType()).OrderBy(t => t.Name));
        // Each event must write, read back and write the same bytes.
        foreach (IExternalizable value in all)
        {
            AssertRoundTrip(value);
        }
    }
}
