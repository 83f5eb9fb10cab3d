/*
 * Plain data record for one skill template: its skill type, damage formula and template IDs, the
 * AP and AM values, and three slots of damage type, base and delta, all starting at zero or
 * NormalSkill.
 */
namespace XSangoCommon.Plugin
{
    public class XSGSkillTemplateData
    {
        public XSangoSkillType SkillType = XSangoSkillType.NormalSkill;
        public int DamageFormulaID = 0;
        public int SkillTemplateID = 0;
        public int AP = 0;
        public int AM = 0;
        public int DamageType_1 = 0;
        public int DamageBaseValue_1 = 0;
        public int DamageDeltaValue_1 = 0;

        public int DamageType_2 = 0;
        public int DamageBaseValue_2 = 0;
        public int DamageDeltaValue_2 = 0;

        public int DamageType_3 = 0;
        public int DamageBaseValue_3 = 0;
        public int DamageDeltaValue_3 = 0;
    }
}
