/*
 * A ZoneEvent whose serialization methods write and read nothing, not even the base fields, so the
 * event type alone carries the message.
 */
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    [MessageType(720913)]
    public class XSGReportBeginEvent:ZoneEvent
    {
        public XSGReportBeginEvent()
            :base()
        {

        }

        public override void WriteExternal(IOutputStream output)
        {

        }

        public override void ReadExternal(IInputStream input)
        {

        }
    }
}
