/*
 * Enumerations that sort skills into passive, normal, small and big kinds, and that mark a skill's
 * extra ability, either none or rebirth.
 */
using CommonAI;
using CommonAI.Zone.Command;
using CommonAI.Zone;


namespace XSangoCommon.Plugin
{
    public enum XSangoSkillType
    {
        PassiveSkill,
        NormalSkill,
        SmallSkill,
        BigSkill
    }

    public enum XSangoSkillAbility
    {
        None,
        Rebirth
    }
}
