-- Wooden Ox (skill 1102, Zhuge Liang): the skill summons a Wooden Ox (unit 104) beside him;
-- a new one replaces the old.
-- C# enums are taken from the program: a Lua number does not turn into one.
luanet.load_assembly("XSango")
local InterceptType = luanet.import_type("XSangoCommon.Plugin.XSGLuaSkillData+InterceptType")

function OAST_1102(unit, state)
    local data = unit:CreateXSGLuaSkillData()
    data.interceptType = InterceptType.eTrySummonUnit
    data.targetInfo = unit.Templates:getUnit(104):Clone()
    data.maxCount = 1
    unit:SetXSGLuaSkillData(data)
    state:UnitLaunchSkill(unit.mHateSystem:GetHated())
end
