-- Element Orbs (passive 1203, Zuo Ci): when the fight begins he makes an ice, a fire and a
-- thunder orb (items 401, 402, 403) for his force.
function PST_1203(virtual, id)
    virtual.mUnit:AddElementItem(401)
    virtual.mUnit:AddElementItem(402)
    virtual.mUnit:AddElementItem(403)
end
