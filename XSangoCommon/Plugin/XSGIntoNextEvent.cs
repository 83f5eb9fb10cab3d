/*
 * An event with no payload of its own: both serialization methods only delegate to the base
 * ObjectEvent, so the event's arrival is itself the signal.
 */
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    [MessageType(720918)]
    public class XSGIntoNextEvent : ObjectEvent
    {
        public XSGIntoNextEvent()
            : base()
        {
            
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
        }

    }
}
