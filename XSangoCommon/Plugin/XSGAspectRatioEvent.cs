using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Zone-level event carrying the screen aspect ratio as a 32-bit float. Like the other zone
    /// events here it writes no base fields, so ReadExternal reads the float alone.
    /// </summary>
    [MessageType(720923)]
    public class XSGAspectRatioEvent : ZoneEvent
    {
        public float aspectRatio;

        public XSGAspectRatioEvent()
            : base()
        {

        }

        public override void WriteExternal(IOutputStream output)
        {
            output.PutF32(aspectRatio);
        }

        public override void ReadExternal(IInputStream input)
        {
            aspectRatio = input.GetF32();
        }
    }
}
