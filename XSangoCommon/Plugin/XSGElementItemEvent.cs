/*
 * Network event that adds one ActionType to the base ObjectEvent fields. WriteExternal and
 * ReadExternal must use the same order: base fields first, then the action as a signed 32-bit int.
 */
namespace XSangoCommon.Plugin
{
    using CommonAI;
    using CommonAI.Zone;
    using CommonLang.IO;
    using CommonLang.IO.Attribute;

    [MessageType(720920)]
    public class XSGElementItemEvent : CommonAI.Zone.ObjectEvent
    {
        public XSGElementItemEvent.ActionType actionType ;

        public XSGElementItemEvent(){}
            
        public override void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32((int)this.actionType);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            this.actionType = (XSGElementItemEvent.ActionType)input.GetS32();
        }

        /// <summary>
        /// Values travel as their numbers, Select 0 and Dead 1, so reordering the members changes
        /// what the other side reads.
        /// </summary>
        public enum ActionType : int
        {
            Select,
            Dead
        }
    }
}
