/*
 * An object event with one extra flag, IsSummon. The flag is written as a bool after the base
 * ObjectEvent fields and read back in the same position. Both overrides must change together when
 * fields are added.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using CommonLang.IO.Attribute;
using CommonLang.IO;

namespace XSangoCommon.Plugin
{
    [MessageType(720909)]
    public class SummonEvent : ObjectEvent
    {
        public bool IsSummon;

        public SummonEvent() : base()
        {
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutBool(IsSummon);
        }
        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            IsSummon = input.GetBool();
        }
    }
}
