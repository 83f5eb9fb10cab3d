/*
 * A network event that carries one floating-text tip string and an XSGFlyWordType, serialized
 * after the base ObjectEvent fields as tips then type. On read, a type integer that is not a
 * defined enum value is ignored, so type keeps its previous value.
 */
using System;
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    [MessageType(720917)]
    public class XSGFlyWordTipsEvent : ObjectEvent
    {
        public string tips;

        public XSGFlyWordType type;

        public XSGFlyWordTipsEvent()
            : base()
        {
            
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutUTF(tips);
            output.PutS32((int)type);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            tips = input.GetUTF();
            int rawType = input.GetS32();

            if (Enum.IsDefined(typeof(XSGFlyWordType), rawType))
            {
                this.type = (XSGFlyWordType)rawType;
            }
        }

    }
}
