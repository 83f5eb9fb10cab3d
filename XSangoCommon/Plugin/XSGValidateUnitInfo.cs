/*
 * Snapshot of one unit: template id, index, level, star, score and a nested XSangoUnitProperties.
 * It is written after the base ISNData data and read back in the same fixed order, with level as
 * the only 16-bit field.
 */
using CommonLang.IO;
using CommonAI.Zone;
using CommonLang.IO.Attribute;



namespace XSangoCommon.Plugin {
    [MessageType(724993)]
    public class XSGValidateUnitInfo : ISNData,IExternalizable
    {
        public int templateID;
        public int index;
        public short level;
        public int star;
        public int combateScore;
        public XSangoUnitProperties prop;
        public XSGValidateUnitInfo() { }

        /// <summary>
        /// Both serialization methods are explicit interface implementations, so they are reached
        /// only through an IExternalizable reference.
        /// </summary>
        void IExternalizable.WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(templateID);
            output.PutS32(index);
            output.PutS16(level);
            output.PutS32(star);
            output.PutS32(combateScore);
            output.PutExt(prop);
        }

        void IExternalizable.ReadExternal(IInputStream input)
		{
            base.ReadExternal(input);
			templateID = input.GetS32();
			index = input.GetS32();
			level = input.GetS16();
			star = input.GetS32();
			combateScore = input.GetS32();
			prop = input.GetExt<XSangoUnitProperties>();
		}
    }
}
