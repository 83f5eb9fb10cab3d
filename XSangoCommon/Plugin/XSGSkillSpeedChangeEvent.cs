/*
 * Object event carrying a single float speed after the base ObjectEvent fields; each method calls
 * its base first, so writer and reader agree that speed follows those fields.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;

using CommonLang.IO.Attribute;
using CommonLang.IO;

using XSangoCommon;
namespace XSangoCommon.Plugin
{
    [MessageType(720919)]
    public class XSGSkillSpeedChangeEvent : ObjectEvent
    {
        public float speed;
        public XSGSkillSpeedChangeEvent()
        {
   
        }
        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutF32(speed);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            speed = input.GetF32();
        }

        
    }
}
