/*
 * When the buff begins, runs the base begin hook first. It then checks whether the unit is
 * currently casting a skill whose properties mark it as MAGIC and, if so, blocks that cast.
 * OnBuffEnd only logs and makes no base call.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

using static CommonAI.Zone.Instance.InstanceUnit;

using XSangoCommon.Plugin;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_NOMAGIC : XSGBuffBase
    {

        public XSGBuff_NOMAGIC()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "中沉默buff");

            }
            base.OnBuffBegin(unitVirtual, sender);

            // Only the state current at the moment the buff begins is checked. A magic skill
            // started later is not handled here.
            State state = unitVirtual.mUnit.GetUnitCurrentState();
            if (state is StateSkill stateSkill)
            {

                SkillTemplate skillData = stateSkill.SkillData;
                // This cast assumes every skill's Properties is an XSangoSkillProperties; any
                // other type throws InvalidCastException.
                XSangoSkillProperties skillProp = (XSangoSkillProperties)(skillData.Properties);

                if (skillProp.SkillProp == XSangoAttackProperties.XSangoAttackPropType.MAGIC)
                {
                    // Skills of any other attack property keep running; only MAGIC ones are
                    // blocked.
                    stateSkill.block(null);
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("沉默buff打断 " + unitVirtual.mInfo.Name + " 正在释放的技能: " + skillData.Name);
                    }
                }
            }

        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "沉默buff消失");
            }
        }
    }
}
