/*
 * Holds the per-skill extension settings that editors fill in through the Desc attributes: skill
 * type and special ability, physical or magic attack kind, close-up timings for ultimate skills,
 * toggles such as MP consumption, a transform control skill, element combination, and an awakening
 * replacement skill ID. Clone copies every field by hand, and WriteExternal and ReadExternal move
 * the same fields through a binary stream in one fixed order, which is not declaration order. Any
 * new field has to be added to all three methods in matching positions.
 */
using System;
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO.Attribute;
using CommonLang.IO;

namespace XSangoCommon.Plugin
{
    [MessageType(720901)]
    [Desc("技能属性")]
    public class XSangoSkillProperties : ISkillProperties, IExternalizable, ICloneable
    {
        /// <summary>
        /// Declared first but written and read last, after elementJoinType; its default is 0.
        /// </summary>
        [Desc("替换原有的技能ID", "觉醒技能")]
        public int awakeReplaceSkillID;

        /// <summary>
        /// 技能类型
        /// </summary>
        [Desc("技能类型 被动技能,普通攻击,小招技能,大招技能(需要怒气),", "技能类型")]
        public XSangoSkillType SkillType = XSangoSkillType.NormalSkill;

        /// <summary>
        /// 技能特殊能力
        /// </summary>
        [Desc("技能特殊能力(重生),", "技能特殊能力")]
        public XSangoSkillAbility SkillAbility = XSangoSkillAbility.None;

        /// <summary>
        /// 技能特殊能力作用效果
        /// </summary>
        [Desc("技能特殊能力作用效果,", "技能特殊能力")]
        public int SkillEffectValue1 = 0;


        /// <summary>
        /// 技能属性(物理,魔法类型)
        /// </summary>
        [Desc("技能属性(物理、魔法),", "技能属性")]
        public XSangoAttackProperties.XSangoAttackPropType SkillProp = XSangoAttackProperties.XSangoAttackPropType.PHYSICAL;

        /// <summary>
        /// 子弹时间，0代表没有子弹时间
        /// </summary>
        [Desc("子弹时间（该时间内，场景中其他单位处于静止暂停状态）", "大招技能特写")]
        public int BuilletTime = 0;

        /// <summary>
        /// 大招技能特写效果播放
        /// </summary>
        [Desc("放大变身时间(毫秒)", "大招技能特写")]
        public int magnifyTimeMS = 300;



        [Desc("延迟播放大招动作时间(毫秒)", "大招技能特写")]
        public int delayActionTimeMS = 350;

        /// <summary>
        /// Unlike magnifyTimeMS (300) and delayActionTimeMS (350), this close-up total starts at 0.
        /// </summary>
        [Desc("大招特写总时间时间(毫秒)", "大招技能特写")]
        public int totalTimeMS = 0;

        /// <summary>
        /// 目标死亡时是否可以取消自己的技能
        /// </summary>
        [Desc("是否目标死亡可以取消自己技能", "开关布尔值")]
        public bool IsCancelSelf = false;


        /// <summary>
        /// 释放大招是否消耗怒气
        /// </summary>
        [Desc("是否释放大招 消耗怒气", "开关布尔值")]
        public bool IsConsumeMP = true;


        /// <summary>
        /// 变身技能时，变身技能受控技能ID
        /// </summary>
        [Desc("变身技能受控技能ID", "变身技能")]
        public int BearControlSkillID = 0;


        /// <summary>
        /// 该技能是否始终激活
        /// </summary>
        [Desc("该技能是否始终激活", "开关布尔值")]
        public bool IsAlwaysActive = false;

        /// <summary>
        /// 元素类型
        /// </summary>
        [Desc("元素技能组合类型", "元素单位起效")]
        public ElementJoinType elementJoinType = ElementJoinType.None;


        /// <summary>
        /// Field initializers supply the defaults, such as NormalSkill, PHYSICAL and IsConsumeMP
        /// true, before ReadExternal overwrites them.
        /// </summary>
        public XSangoSkillProperties() : base()
        {
        }
        public override string ToString()
        {
            return "XSango 技能扩展属性";
        }
        /// <summary>
        /// Builds a field-by-field copy; every field here is an enum, int or bool, so the copy
        /// shares no state with the original.
        /// </summary>
        public object Clone()
        {
            XSangoSkillProperties newObj = new XSangoSkillProperties();
            newObj.SkillType = this.SkillType;
            newObj.SkillAbility = this.SkillAbility;
            newObj.SkillEffectValue1 = this.SkillEffectValue1;
			newObj.SkillProp = this.SkillProp;
			newObj.BuilletTime = this.BuilletTime;
			
            newObj.magnifyTimeMS = this.magnifyTimeMS;
            newObj.delayActionTimeMS = this.delayActionTimeMS;
            newObj.totalTimeMS = this.totalTimeMS;
            newObj.IsCancelSelf = this.IsCancelSelf;
            newObj.IsConsumeMP = this.IsConsumeMP;
            newObj.BearControlSkillID = this.BearControlSkillID;
            newObj.IsAlwaysActive = this.IsAlwaysActive;
            newObj.elementJoinType = this.elementJoinType;
            newObj.awakeReplaceSkillID = this.awakeReplaceSkillID;
            return newObj;
        }
        /// <summary>
        /// Stream layout is eight signed 32-bit ints, two bools, one 32-bit int, one bool, one
        /// unsigned byte, then one more 32-bit int.
        /// </summary>
        public void WriteExternal(IOutputStream output)
        {
            output.PutS32((int)this.SkillType);
            output.PutS32((int)this.SkillAbility);
            output.PutS32(this.SkillEffectValue1);
            output.PutS32((int)this.SkillProp);
			output.PutS32(this.BuilletTime);
            output.PutS32(this.magnifyTimeMS);
            output.PutS32(this.delayActionTimeMS);
            output.PutS32(this.totalTimeMS);
            output.PutBool(this.IsCancelSelf);
            output.PutBool(this.IsConsumeMP);
            output.PutS32(this.BearControlSkillID);
            output.PutBool(this.IsAlwaysActive);
            // The enum is narrowed to a single byte, so only underlying values from 0 to 255
            // survive the round trip.
            output.PutU8((byte)this.elementJoinType);
            output.PutS32(this.awakeReplaceSkillID);
        }
        /// <summary>
        /// Reads in exactly the order WriteExternal writes; a mismatch would shift every later
        /// field and misread the rest of the stream.
        /// </summary>
        public void ReadExternal(IInputStream input)
        {
            this.SkillType = (XSangoSkillType)input.GetS32();
            this.SkillAbility = (XSangoSkillAbility)input.GetS32();
            this.SkillEffectValue1 = input.GetS32();
			this.SkillProp = (XSangoAttackProperties.XSangoAttackPropType)input.GetS32();
			this.BuilletTime = input.GetS32();
            this.magnifyTimeMS = input.GetS32();
            this.delayActionTimeMS = input.GetS32();
            this.totalTimeMS = input.GetS32();
            this.IsCancelSelf = input.GetBool();
            this.IsConsumeMP = input.GetBool();
            this.BearControlSkillID = input.GetS32();
            this.IsAlwaysActive = input.GetBool();
            this.elementJoinType = (ElementJoinType)input.GetU8();
            this.awakeReplaceSkillID = input.GetS32();
        }
    }
}
