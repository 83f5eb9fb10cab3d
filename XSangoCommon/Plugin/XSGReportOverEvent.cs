/*
 * Zone event that ends a battle report and carries only IsWin, which travels as one bool and stays
 * false until it is set or read.
 */
using CommonLang;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonAI.Zone;

namespace XSangoCommon.Plugin
{
    [MessageType(720912)]
    public class XSGReportOverEvent : ZoneEvent
    {
        public bool IsWin = false;
        public XSGReportOverEvent()
        {  

        }

        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            output.PutBool(IsWin);
        }

        public override void ReadExternal(CommonLang.IO.IInputStream input)
        {
            IsWin = input.GetBool();
        }
    }
}
