/*
 * Zone event whose whole payload is one win flag. It writes and reads only that bool, without
 * calling the base class's serialization.
 */
using CommonLang.IO;
using CommonAI.Zone;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin {
    [MessageType(725002)]
    public class XSGValidateResultEvent : ZoneEvent,ValidateEvent
    {
        public bool isWin;
        public XSGValidateResultEvent() { }

        public override void WriteExternal(IOutputStream output)
        {
            output.PutBool(isWin);
        }

        public override void ReadExternal(IInputStream input)
        {
            isWin = input.GetBool();
        }
    
    
    }
}
