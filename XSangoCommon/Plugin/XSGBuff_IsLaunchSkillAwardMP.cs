/*
 * Clears the unit's mirrored IsLaunchSkillAwardMP flag while the buff is active and sets it back
 * to true when the buff ends. It sends 0 and 1 as the matching property event values. The end step
 * writes true unconditionally rather than restoring the earlier value. So if two of these buffs
 * overlap on one unit, the first to end turns the flag back on even though the other is still
 * active.
 */
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

namespace XSangoCommon.Plugin
{
    public class XSGBuff_IsLaunchSkillAwardMP : XSGBuffBase
    {
        public XSGBuff_IsLaunchSkillAwardMP()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            
            unitVirtual.mMirrorProp.IsLaunchSkillAwardMP = false;
            // The boolean is sent as an integer, 0 for false, because the event takes a numeric
            // value.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.IsLaunchSkillAwardMP, 0);
            
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 主动释放技能获得怒气属性改变为 = " + unitVirtual.mMirrorProp.IsLaunchSkillAwardMP.ToString());
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            
            unitVirtual.mMirrorProp.IsLaunchSkillAwardMP = true;
            // 1 stands for true here.
            unitVirtual.mUnit.SendValidateUniquePropertyEvent(
                      XSGValidatePropertyEvent.BaseProperty.IsLaunchSkillAwardMP, 1);

            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 主动释放技能获得怒气属性改变为 = " + unitVirtual.mMirrorProp.IsLaunchSkillAwardMP.ToString());
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
