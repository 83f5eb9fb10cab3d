/*
 * Holds the display and progression data for one general placed in a formation slot. It serializes
 * through explicit IExternalizable methods, so WriteExternal and ReadExternal must list the same
 * fields in the same order and widths. Clone produces a separate copy with its own skill list.
 */
using System;
using System.Collections.Generic;
using CommonLang.IO.Attribute;
using CommonLang.IO;
using CommonAI.Zone;

namespace XSangoCommon.Plugin
{
    [MessageType(720906)]
    public class XSGFormationUnitInfo : ISNData, IExternalizable, ICloneable
    {
        #region 成员
        /// <summary>
        /// 武将模板id
        /// </summary>
        public int templateID;

        /// <summary>
        /// 阵型位置
        /// </summary>
        public int index;

        /// <summary>
        /// 武将品阶颜色
        /// </summary>
        public int qualityColor;

        /// <summary>
        /// 武将品阶加成
        /// </summary>
        public int qualityPlus;

        /// <summary>
        /// 突破等级
        /// 0没突破，1一阶...
        /// </summary>
        public byte qualityBreakLevel;

        /// <summary>
        /// 等级图标ID
        /// </summary>
        public string iconName;

        /// <summary>
        /// 武将星级
        /// </summary>
        public byte starCount;

        /// <summary>
        /// 武将总经验
        /// </summary>
        public int exp;

        /// <summary>
        /// 武将等级
        /// </summary>
        public short level;

        /// <summary>
        /// 主公信息
        /// </summary>
        public bool isSolo;

        /// <summary>
        /// 已安装的技能
        /// </summary>
        public List<int> activeSkillList = new List<int>();

        /// <summary>
        /// 是否觉醒
        /// </summary>
        public bool isAwaken;
        #endregion

        #region 接口实现


        /// <summary>
        /// Copies every field one by one. Value types and the iconName reference are copied
        /// directly, which is enough because strings are immutable. activeSkillList gets a new
        /// list, so editing the clone's skills leaves the original untouched.
        /// </summary>
        public object Clone()
        {
            XSGFormationUnitInfo formaUnitInfo = new XSGFormationUnitInfo();
            formaUnitInfo.templateID = templateID;
            formaUnitInfo.index = index;
            formaUnitInfo.qualityColor = qualityColor;
            formaUnitInfo.qualityPlus = qualityPlus;
            formaUnitInfo.qualityBreakLevel = qualityBreakLevel;
            formaUnitInfo.iconName = iconName;
            formaUnitInfo.starCount = starCount;
            formaUnitInfo.exp = exp;
            formaUnitInfo.level = level;
            formaUnitInfo.isSolo = isSolo;
            formaUnitInfo.activeSkillList = new List<int>(this.activeSkillList);
            formaUnitInfo.isAwaken = isAwaken;

            return formaUnitInfo;
        }

        void IExternalizable.WriteExternal(IOutputStream output)
        {
            // The base fields go first, and ReadExternal reads them first too, which keeps the two
            // methods symmetric.
            base.WriteExternal(output);
            output.PutS32(templateID);
            output.PutS32(index);
            output.PutS32(qualityColor);
            output.PutS32(qualityPlus);
            // Break level and star count are written as single unsigned bytes (0 to 255) and level
            // as a signed 16-bit value, matching the byte and short field types. Widening a field
            // means changing both this method and ReadExternal.
            output.PutU8(qualityBreakLevel);
            output.PutUTF(iconName);
            output.PutU8(starCount);
            output.PutS32(exp);
            output.PutS16(level);
            output.PutBool(isSolo);
            // The list is written through PutList with PutS32 for each element.
            output.PutList<int>(activeSkillList, output.PutS32);
            output.PutBool(isAwaken);
        }

        /// <summary>
        /// Reads the fields back in exactly the order WriteExternal writes them; reordering either
        /// side shifts every later field. The skill list is replaced by the new list from GetList,
        /// discarding the empty list from the field initializer.
        /// </summary>
        void IExternalizable.ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            this.templateID = input.GetS32();
            this.index = input.GetS32();
            this.qualityColor = input.GetS32();
            this.qualityPlus = input.GetS32();
            this.qualityBreakLevel = input.GetU8();
            this.iconName = input.GetUTF();
            this.starCount = input.GetU8();
            this.exp = input.GetS32();
            this.level = input.GetS16();
            this.isSolo = input.GetBool();
            this.activeSkillList = input.GetList<int>(input.GetS32);
            isAwaken = input.GetBool();
        }
        #endregion
    }
}
