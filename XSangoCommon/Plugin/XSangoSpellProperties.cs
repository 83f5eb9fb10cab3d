/*
 * Stores the height and width offsets of a spell's effect, described in the attributes as metres,
 * with copy and binary stream support.
 */
using System;
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO.Attribute;
using CommonLang.Xml;
using CommonLang.IO;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// XSango法术属性
    /// 这是 XSango 法术模板 的扩展，包含特效的偏移量
    /// </summary>
    [MessageType(720902)]
    [Desc("法术属性")]
    public class XSangoSpellProperties : ISpellProperties, IExternalizable, ICloneable
    {
        /// <summary>
        /// 特效高度偏移量
        /// </summary>
        [Desc("特效高度偏移量(米)", "特效")]
        public float HeightOffset = 0;

        /// <summary>
        /// 特效宽度偏移量
        /// </summary>
        [Desc("特效宽度偏移量(米)", "特效")]
        public float WidthOffset = 0;

        public XSangoSpellProperties()
            : base()
        {

        }
        public override string ToString()
        {
            return "XSango 法术扩展属性";
        }
        /// <summary>
        /// Copies both floats into a fresh instance, so the two objects change independently
        /// afterwards.
        /// </summary>
        public object Clone()
        {
            XSangoSpellProperties newObj = new XSangoSpellProperties();
            newObj.HeightOffset = HeightOffset;
            newObj.WidthOffset = WidthOffset;
            return newObj;
        }
        /// <summary>
        /// Writes height then width as 32-bit floats, and ReadExternal reads them back in that same
        /// order, eight bytes in all.
        /// </summary>
        public void WriteExternal(IOutputStream output)
        {
            output.PutF32(HeightOffset);
            output.PutF32(WidthOffset);
        }
        public void ReadExternal(IInputStream input)
        {
            HeightOffset = input.GetF32();
            WidthOffset = input.GetF32();
        }
    }
}
