-- Three Elements (skill 1303, Zuo Ci): cast when an ice, a fire and a thunder orb are joined;
-- it strikes the enemy nearest to him, and its first hit stuns that enemy (buff 502).
function OAST_1303(unit, state)
    unit:SetAttackCallBackLua(1303)
    state:UnitLaunchSkill(unit.mHateSystem:GetHated())
end

function ATKCB_1303(attacker, hitter, source, id)
    hitter.mUnit:AddUnitBuff(attacker, 502, 0, 0)
end
