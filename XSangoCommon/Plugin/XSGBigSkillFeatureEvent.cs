using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Sent when the unit enters or leaves its big skill's feature (bullet) time; carries the new
    /// state.
    /// </summary>
    [MessageType(720922)]
    public class XSGBigSkillFeatureEvent : ObjectEvent
    {
        public bool IsInFeature;

        public XSGBigSkillFeatureEvent()
            : base()
        {

        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutBool(IsInFeature);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            IsInFeature = input.GetBool();
        }
    }
}
