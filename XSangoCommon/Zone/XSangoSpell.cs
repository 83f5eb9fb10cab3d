/*
 * A battle spell that, when a feature starts, pauses itself unless its launcher or sender is the
 * featured unit or has IsBigSkillFeature. When cleared, it asks the scene to remove it only for
 * fixed, trail or orbit motion types.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;

namespace XSangoCommon.Zone
{
	public class XSangoSpell : InstanceSpell
	{
        public XSangoSpell(InstanceZone zone, SpellTemplate data, LaunchSpell launch, InstanceUnit launcher, InstanceZoneObject sender, int chainLevel) 
			:base(zone, data, launch, launcher, sender, chainLevel)
		{

		}

        /// <summary>
        /// Spells launched or sent by the feature unit, or by a unit with a big skill feature,
        /// keep running; all others pause.
        /// </summary>
        public void FeatureStart(int featureID)
        {
            if (this.Launcher != null)
            {
                // The launcher ID is compared first, so a match skips the IsBigSkillFeature check.
                if (this.Launcher.ID == featureID || (this.Launcher as XSangoUnit).IsBigSkillFeature)
                {
                    return;
                }
            }
            // A spell sent by the featured object also keeps running, even when its launcher is
            // null.
            if (this.SenderID == featureID)
            {
                return;
            }
            if (this.Sender is XSangoUnit senderUnit && senderUnit.IsBigSkillFeature)
            {
                return;
            }
            this.Pause(true);
        }

		public void OverClear()
        {
            // Only these three motion types request removal; all others leave removal to their own
            // path.
            switch (this.Info.MType)
            {
                case SpellTemplate.MotionType.FIXED:
                case SpellTemplate.MotionType.TRAIL:
                case SpellTemplate.MotionType.ORBIT:
                    (this.Parent as XSangoScene).RemoveXSangoObject(this.ID);
                    break;
                default:
					// start 到顶部时，回因被Buff内的Remove移除，导致下层转接一层的OverClear再次调用RemoveObject,因此过滤掉，只删除一次；
                    break;
            }
        }
	}

}
