/*
 * Zone event with no payload: both serialization methods leave the stream untouched, so the
 * MessageType number 720911 alone tells receivers it occurred.
 */
using CommonLang;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonAI.Zone;

namespace XSangoCommon.Plugin
{
    [MessageType(720911)]
    public class XSGReportSoloEvent : ZoneEvent
    {
        public XSGReportSoloEvent()
        {
       

        }

        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
           
        }

        public override void ReadExternal(CommonLang.IO.IInputStream input)
        {
           
        }
    }
}
