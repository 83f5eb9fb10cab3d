/*
 * On each hit against a unit carrying this buff, adds the buff's EffectValue straight to the
 * unit's mp and announces the change through both an MP modify event and an MP validation event.
 * OnHit returns 0 rather than a damage amount.
 */
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using static CommonAI.Zone.Instance.InstanceUnit;

namespace XSangoCommon.Plugin
{
	public class XSGBuff_MP_SLOW : XSGBuffBase
	{

		public XSGBuff_MP_SLOW()
        {

        }

        public override int OnHit (XSangoVirtualUnit hitter, XSangoVirtualUnit attacker, CommonAI.Zone.Instance.Formula.AttackSource source)
        {
            // This method applies no bounds to mp, and a negative EffectValue lowers it.
            hitter.mUnit.mp += mProp.EffectValue;
            hitter.mUnit.SendModifyMPEvent(mProp.EffectValue);
            // The validation event tags the change as coming from a hit.
            hitter.mUnit.SendValidateUniqueMPChangeEvent(XSGValidateMPEvent.MPChange.Hit, mProp.EffectValue);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(hitter.mInfo.Name + "buff update怒气持续变更触发,怒气 + " + mProp.EffectValue);
            }
            return 0;
        }
	}
}
