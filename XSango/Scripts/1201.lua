-- War Cry (passive 1201, Guan Yu): when the fight begins he gains War Cry (buff 501, +40
-- attack for 8 s), and from then on he heals 100 HP each time an enemy falls.
-- C# enums are taken from the program: a Lua number does not turn into one.
luanet.load_assembly("XSango")
local ListenerType = luanet.import_type("XSangoCommon.Plugin.XSGListenerAdapter+ListenerType")
local listening = setmetatable({}, { __mode = "k" })

function PST_1201(virtual, id)
    virtual.mUnit:AddUnitBuff(virtual, 501, 0, 40)
    if not listening[virtual] then
        listening[virtual] = true
        virtual:AddSceneListener(ListenerType.OnEnemyDead, id, -1) -- no limit
    end
end

function CPST_1201(virtual, id)
    virtual.mUnit:ModifyHP(100)
end
