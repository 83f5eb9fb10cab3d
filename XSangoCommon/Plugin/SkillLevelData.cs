/*
 * Serializable pair of a skill template ID and its current level, plus a third level value kept
 * only in memory. The wire form writes the base ISNData fields first, then skillID and skillLv as
 * 32-bit ints. ReadExternal reads them back in the same order. Equality compares skillID and
 * skillLv only.
 */
using System;
using CommonLang.Property;
using CommonAI.Zone;
using CommonLang.IO;
using CommonAI.Zone.Attributes;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// 技能信息（逻辑脚本ID，技能等级）
    /// </summary>
    [MessageType(720903)]
    [Desc("技能信息（逻辑脚本ID，技能等级）")]
    public class SkillLevelData : ISNData, IEquatable<SkillLevelData>, IExternalizable, ICloneable
    {
        [Desc("技能ID")]
        [TemplateID(typeof(SkillTemplate))]
        public int skillID = 0;
        
        [Desc("技能当前等级")]
        public int skillLv = 0;

        /// <summary>
        /// Clone copies this field, but Equals and the serialized form leave it out, so a freshly
        /// read instance keeps the default of 0.
        /// </summary>
        public int skillOpenLv = 0;


        public object Clone()
        {
            SkillLevelData copy = new SkillLevelData();
            copy.skillID = this.skillID;
            copy.skillLv = this.skillLv;
            copy.skillOpenLv = this.skillOpenLv;
            return copy;
        }




        public bool Equals(SkillLevelData target)
        {
            if (target == null)
                return this == null;
            return (skillID == target.skillID) && (skillLv == target.skillLv);
        }


        void IExternalizable.WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(this.skillID);
            output.PutS32(this.skillLv);
        }

        void IExternalizable.ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            this.skillID = input.GetS32();
            this.skillLv = input.GetS32();
        }
    }
}
