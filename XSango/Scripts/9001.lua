-- Benevolence (skill 9001, Liu Bei, the master unit): when the player asks, he strikes the
-- weakest enemy on the field.
function OAST_9001(unit, state)
    local target = unit.mHateSystem:GetWeakestUnit(true)
    if target ~= nil then
        state:UnitLaunchSkill(target)
    end
end
