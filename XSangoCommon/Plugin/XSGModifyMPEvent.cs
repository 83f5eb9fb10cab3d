/*
 * Event carrying one MP amount as a signed 32-bit integer after the base ObjectEvent fields.
 * ReadExternal reads it back from the same position.
 */
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    [MessageType(720915)]
    public class XSGModifyMPEvent : ObjectEvent
    {
        public int mp;

        public XSGModifyMPEvent()
            : base()
        {
            
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(mp);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            mp = input.GetS32();
        }
    }
}
