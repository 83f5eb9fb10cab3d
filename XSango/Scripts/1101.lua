-- Fire Volley (skill 1101, Guan Yu): he strikes the enemy nearest to him, and three fire arrows
-- (spell 3002) follow the strike at his enemies in turn, the first after 200 ms and the next
-- ones 150 ms apart.
-- C# enums are taken from the program: a Lua number does not turn into one.
luanet.load_assembly("XSango")
local CompmentType = luanet.import_type("XSangoCommon.Plugin.XSGLuaSkillData+CompmentType")

function OAST_1101(unit, state)
    local data = unit:CreateXSGLuaSkillData()
    data.useCompmentType = CompmentType.eSpell
    data.templateID = 3002
    data.firstDelayTime = 200
    data.delayTime = 150
    data.attackTimes = 3
    data.targetList = unit:GetEnemyList()
    unit:SetXSGLuaSkillData(data)
    state:UnitLaunchSkill(unit.mHateSystem:GetHated())
end
