/*
 * Event carrying one HP amount as a signed 32-bit integer after the base ObjectEvent fields.
 * ReadExternal reads it back from the same position.
 */
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    [MessageType(720914)]
    public class XSGModifyHPEvent : ObjectEvent
    {

        public int hp;

        public XSGModifyHPEvent()
            : base()
        {
            
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(hp);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            hp = input.GetS32();
        }
    }
}
