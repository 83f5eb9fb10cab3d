/*
 * Zone event reporting a duel between two unit templates. Both template ids and the isSoloOver
 * flag are always sent, while the two remaining HP values follow only when that flag is true.
 */
using CommonLang.IO;
using CommonAI.Zone;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin {
    [MessageType(725003)]
    public class XSGValidateSoloEvent : ZoneEvent,ValidateEvent
    {
        public int ourTemplateID;
        public int enemyTemplateID;
        public int ourRemainHP;
        public int enemyRemainHP;
        public bool isSoloOver = false;

        public XSGValidateSoloEvent() { }

        public override void WriteExternal(IOutputStream output)
        {

            output.PutS32(ourTemplateID);
            output.PutS32(enemyTemplateID);
            // The flag goes before the HP values so that the reader can tell whether they are
            // present.
            output.PutBool(isSoloOver);
            if (isSoloOver)
            {
                output.PutS32(ourRemainHP);
                output.PutS32(enemyRemainHP);
            }
        }

        public override void ReadExternal(IInputStream input)
        {
            ourTemplateID = input.GetS32();
            enemyTemplateID = input.GetS32();
            isSoloOver = input.GetBool();
            // When the flag is false, the HP fields are not read and keep their earlier values,
            // zero on a new instance.
            if (isSoloOver)
            {
                ourRemainHP = input.GetS32();
                enemyRemainHP = input.GetS32();
            }
        }

    
    }
}
