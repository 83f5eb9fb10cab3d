/*
 * Object event that carries three 32-bit integers, hp, damage and ReboundPhyAtt. They are written
 * after the base event data in that fixed order and read back in the same order.
 */
using CommonLang.IO;
using CommonAI.Zone;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin {
    [MessageType(724995)]
    public class XSGValidateReboundHPEvent : ObjectEvent, ValidateEvent
    {
        public int hp ;
        public int damage;

        /// <summary>
        /// Starts at zero; unlike hp and damage it has an explicit initializer, though all three
        /// are always sent.
        /// </summary>
        public int ReboundPhyAtt = 0;

        public XSGValidateReboundHPEvent() { }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(hp);
            output.PutS32(damage);
            output.PutS32(ReboundPhyAtt);
            
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            hp = input.GetS32();
            damage = input.GetS32();
            ReboundPhyAtt = input.GetS32();
            
        }
    
    }
}
