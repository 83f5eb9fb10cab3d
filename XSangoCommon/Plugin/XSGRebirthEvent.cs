/*
 * Event carrying a single can-revive flag after the base ObjectEvent fields, written and read as
 * one bool in the same position; nothing else is serialized.
 */
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonAI.Zone;
using XSangoCommon.Zone;
namespace XSangoCommon.Plugin
{
    [MessageType(720910)]
    public class XSGRebirthEvent : ObjectEvent
    {
        public bool IsCanRebirth;   //是否可复活，若不能则后面的数据不可用

        public XSGRebirthEvent()
            : base()
        {
            
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);

            output.PutBool(IsCanRebirth);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);

            IsCanRebirth = input.GetBool();
        }
    }
}
