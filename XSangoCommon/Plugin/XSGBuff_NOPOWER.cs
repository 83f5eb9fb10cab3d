/*
 * Disarm effect. On begin it looks at the unit's current state and, if the unit is casting a
 * physical skill that is not a normal skill, interrupts it with block(null). On end it only logs
 * and calls the base.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XSangoCommon;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_NOPOWER : XSGBuffBase
    {
        public XSGBuff_NOPOWER()
            : base()
        {
        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name+"buffbegin缴械触发");
            base.OnBuffBegin(unitVirtual,sender);
            State state = unitVirtual.mUnit.GetUnitCurrentState();
            // With no current state there is nothing to interrupt, so the method returns after the
            // sender has been recorded.
            if (state == null)
                return;
            if (state is StateSkill stateSkill)
            {
                CommonAI.Zone.SkillTemplate skillTemplate = stateSkill.SkillData;
                XSangoSkillProperties prop = skillTemplate.Properties as XSangoSkillProperties;
                // Magic skills and normal skills keep running. Only a physical skill of any other
                // skill type is blocked, and the block message is logged even when LogEnable is
                // off.
                if (prop.SkillProp == XSangoAttackProperties.XSangoAttackPropType.PHYSICAL && prop.SkillType != XSangoSkillType.NormalSkill)
                {
                    stateSkill.block(null);
                    XSGLogger.GetInstance().Log("缴械buff打断 " + unitVirtual.mInfo.Name + " 正在释放的技能: " + skillTemplate.Name);
                }
            }
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            if (XSGLogger.LogEnable)
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend缴械结束");
            base.OnBuffEnd(unitVirtual);
        }
    }
}
