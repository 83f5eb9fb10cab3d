-- Rules the battle code reads for every skill. Rates and limits are in ten-thousandths.

-- Skills that grant the attacker a forced crit for its next action; such a skill does not use
-- the crit up itself. No skill grants one yet.
local grantsMustCrit = {}

function GenMustCrit(skillId)
    return grantsMustCrit[skillId] == true
end

-- Highest share of damage that armor may take off.
function GetMaxArmorLimit()
    return 6600
end

-- Highest share of damage that resistance may take off.
function GetMaxResistLimit()
    return 6600
end

-- Highest chance to crit, whatever the attacker's rating.
function GetMaxCritRateLimit()
    return 6600
end

-- Lowest chance to hit, however low the attacker's accuracy.
function GetMinHitRateLimit()
    return 2500
end
