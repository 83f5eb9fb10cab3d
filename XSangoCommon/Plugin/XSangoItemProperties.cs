/*
 * Carries the element type attached to an item, copies it on Clone, and writes it to and reads it
 * back from a binary stream as one signed 32-bit integer.
 */
using System;
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO.Attribute;
using CommonLang.IO;

namespace XSangoCommon.Plugin
{
    [MessageType(720900)]
    [Desc("道具属性")]
    public class XSangoItemProperties : IItemProperties, IExternalizable, ICloneable
    {
        //元素类型
		public ElementType elementType;

        /// <summary>
        /// 序列化时需要调用的构造函数
        /// </summary>
        public XSangoItemProperties() : base()
        {
        }
        public override string ToString()
        {	
            return "XSango 道具扩展属性";
        }
        public object Clone()
        {
			XSangoItemProperties newObj = new XSangoItemProperties();
			newObj.elementType = elementType;
			return newObj;
        }
        public void WriteExternal(IOutputStream output)
        {
			output.PutS32((int)elementType);
        }
        /// <summary>
        /// Must read exactly what WriteExternal wrote; the integer is cast back to ElementType
        /// without any range check.
        /// </summary>
        public void ReadExternal(IInputStream input)
        {
			elementType = (ElementType)input.GetS32();
        }
    }
}
