/*
 * Scene extension properties with no fields of their own: the stream methods write and read
 * nothing, and Clone builds its copy through XmlUtil instead of copying fields by hand.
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
    /// XSango场景属性
    /// 这是 XSango 游戏场景模板 的扩展
    /// </summary>
    [MessageType(720904)]
    [Desc("场景属性")]
    public class XSangoSceneProperties : ISceneProperties, IExternalizable, ICloneable
    {
        public XSangoSceneProperties()
            : base()
        {
        }
        public override string ToString()
        {
            return "XSango 场景扩展属性";
        }
        public object Clone()
        {
            return XmlUtil.CloneObject<XSangoSceneProperties>(this);
        }
        /// <summary>
        /// Writes zero bytes, so ReadExternal must also consume nothing to keep any data that
        /// follows in the stream aligned.
        /// </summary>
        public void WriteExternal(IOutputStream output)
        {

        }
        public void ReadExternal(IInputStream input)
        {

        }
    }
}
