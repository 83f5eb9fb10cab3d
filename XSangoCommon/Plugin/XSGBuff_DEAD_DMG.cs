using CommonAI.Zone.Instance.Formula;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Death damage effect: sets the mirrored flag that the unit's death triggers damage while
    /// the effect lasts, and clears it when it ends.
    /// </summary>
    public class XSGBuff_DEAD_DMG : XSGBuffBase
    {
        public XSGBuff_DEAD_DMG()
        {

        }

        public override void OnBuffBegin(XSangoVirtualUnit unitVirtual, XSangoVirtualUnit sender)
        {
            // Sets a flag rather than counting, so when two of these overlap the first to end
            // clears it. The validate-property event has no field for it, so nothing is sent.
            unitVirtual.mMirrorProp.deadTriggerDmg = true;
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffbegin 死亡增伤触发");
            }
            base.OnBuffBegin(unitVirtual, sender);
        }

        public override void OnBuffEnd(XSangoVirtualUnit unitVirtual)
        {
            unitVirtual.mMirrorProp.deadTriggerDmg = false;
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(unitVirtual.mInfo.Name + "buffend 死亡增伤结束");
            }
            base.OnBuffEnd(unitVirtual);
        }
    }
}
