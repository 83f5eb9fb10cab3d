using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Sent when the unit's big skill becomes launchable or stops being so; carries the new state.
    /// </summary>
    [MessageType(720921)]
    public class XSGBigSkillLaunchEvent : ObjectEvent
    {
        public bool IsCanLaunch;

        public XSGBigSkillLaunchEvent()
            : base()
        {

        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutBool(IsCanLaunch);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            IsCanLaunch = input.GetBool();
        }
    }
}
