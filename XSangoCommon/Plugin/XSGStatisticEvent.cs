/*
 * Object event reporting a unit's battle totals: four 64-bit damage and healing sums and a 32-bit
 * kill count, written after the base fields in declaration order.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;

using CommonLang.IO.Attribute;
using CommonLang.IO;

using XSangoCommon;
namespace XSangoCommon.Plugin
{
    [MessageType(720916)]
    public class XSGStatisticEvent : ObjectEvent
    {
        public long selfDamage;
        public long enemyDamage;
        public long generateHealing;
        public long receiveHealing;
        public int killUnitCount;
        public XSGStatisticEvent()
        {

        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            // The longs go out with PutS64 and are read back with GetS64 in the same order;
            // reordering either side shifts every later value.
            output.PutS64(selfDamage);
            output.PutS64(enemyDamage);
            output.PutS64(generateHealing);
            output.PutS64(receiveHealing);
            output.PutS32(killUnitCount);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            selfDamage = input.GetS64();
            enemyDamage = input.GetS64();
            generateHealing = input.GetS64();
            receiveHealing = input.GetS64();
            killUnitCount = input.GetS32();
        }
    }
}
