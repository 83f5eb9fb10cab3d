/*
 * Extra settings attached to an attack: damage kind, source skill and script IDs, whether it deals
 * damage, and a lua function name. WriteExternal emits three 32-bit ints (both IDs, then the
 * type), then a bool and a UTF string. ReadExternal must read them in exactly that order. Clone
 * copies all five fields onto a new instance.
 */
using System;
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    #region 自定义攻击属性
    /// <summary>
    /// 攻击属性
    /// </summary>
    [MessageType(720898)]
    [Desc("攻击属性")]
    public class XSangoAttackProperties : IAttackProperties, IExternalizable, ICloneable
    {
        [Desc("该技能攻击属性类型(物理攻击、魔法攻击).", "攻击属性类型")]
        public XSangoAttackPropType attackPropType = XSangoAttackPropType.None;
 
        [Desc("攻击者的技能ID", "lua调用")]
        public int fromSkillID = 0;
        
        [Desc("攻击所属技能的逻辑脚本ID", "攻击对应的逻辑脚本")]
        public int fromXSGSkillTemplateID = 0;


        [Desc("本次攻击是否产生伤害", "攻击属性类型")]
        public bool isDamage = true;

        [Desc("lua调用函数名字,为空不填则不调用,(真实函数名默认会自动添加\"_fromSkillID\")", "lua调用")]
        public string buffFunctionName = "";

        /// <summary>
        /// Stored and sent as its int value: None is 0, MAGIC is 1, PHYSICAL is 2. New members
        /// belong at the end so existing numbers keep their meaning.
        /// </summary>
        public enum XSangoAttackPropType
        {
            None = 0,
            MAGIC,//魔法攻击
            PHYSICAL,//物理攻击

        }
        public override String ToString()
        {
            return "XSango 攻击扩展属性";
        }

        public object Clone()
        {
            XSangoAttackProperties copy = new XSangoAttackProperties();
            copy.fromSkillID = this.fromSkillID;
            copy.fromXSGSkillTemplateID = this.fromXSGSkillTemplateID;
            copy.attackPropType = this.attackPropType;
            copy.isDamage = this.isDamage;
            copy.buffFunctionName = this.buffFunctionName;
            return copy;
        }



        public void WriteExternal(IOutputStream output)
        {
            output.PutS32(this.fromSkillID);
            output.PutS32(this.fromXSGSkillTemplateID);
            output.PutS32((int)this.attackPropType);
            output.PutBool(this.isDamage);
            output.PutUTF(this.buffFunctionName);
        }

        public void ReadExternal(IInputStream input)
        {

            this.fromSkillID = input.GetS32();
            this.fromXSGSkillTemplateID = input.GetS32();
            int propType = input.GetS32();
            // An unknown type number is ignored, leaving attackPropType as it was (None on a fresh
            // instance). The stream still advances, because the int has already been read.
            if (Enum.IsDefined(typeof(XSangoAttackPropType), propType))
            {
                this.attackPropType = (XSangoAttackPropType)propType;
            }
            this.isDamage = input.GetBool();
            this.buffFunctionName = input.GetUTF();
        }
    }
    #endregion
}
