/*
 * Extra settings carried by a buff: its kind, whether it counts as magic or physical, its effect
 * value and count, and flags for dispel, debuff, halo, stacking, master skill and lifetime change.
 * The three enum-typed settings travel as 32-bit ints and are checked with Enum.IsDefined on read,
 * so an unknown number leaves the field unchanged instead of storing an undefined value.
 * WriteExternal and ReadExternal share one fixed order that differs from the declaration order,
 * and they must stay mirrored. Clone copies every setting, including IsPercent, which is not
 * serialized.
 */
using System;
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace XSangoCommon.Plugin
{
    #region 自定义BUFF属性
    /// <summary>
    /// BUFF属性
    /// </summary>
    [MessageType(720899)]
    [Desc("BUFF属性")]
    public class XSangoBuffProperties : IBuffProperties, IExternalizable, ICloneable
    {
        /// <summary>
        /// There is no initializer, so a new instance holds 0, which is none of the named
        /// XSangoBuffType members; the lowest member is eNONE at 100.
        /// </summary>
        [Desc("buff的类型", "buff类型")]
        public XSangoBuffType BuffType;

        /// <summary>
        /// Reuses the attack damage-kind enum, so buffs and attacks are classified by the same
        /// None, MAGIC and PHYSICAL values.
        /// </summary>
        [Desc("buff属性类型，魔法类可被魔免buff抵挡，物理类可被物免buff抵挡", "buff属性类型")]
        public XSangoAttackProperties.XSangoAttackPropType BuffPropType = XSangoAttackProperties.XSangoAttackPropType.None;
        
        [Desc("buff作用效果(吸收伤害X/属性上升X)", "buff效果")]
        public int EffectValue = 0;

        [Desc("buff作用次数", "buff作用次数")]
        public int EffectTimes = 0;

        [Desc("该Buff是否可被驱散，例：光环类buff不可被驱散", "buff是否可被驱散.")]
        public Boolean IsDispelable = false;

        [Desc("buff类型是增益还是减益类型", "是否为debuff")]
        public Boolean IsDebuff = false;

        [Desc("是否为光环类型buff，该类buff一般为必中.", "是否为光环类buff")]
        public Boolean IsHaloBuff = false;

        [Desc("buff触发的事件类型，例：有单位死亡时", "buff触发类型.")]
        public XSGTriggerType TriggerType = XSGTriggerType.eNormal;

        [Desc("buff是否可叠加效果", "buff叠加")]
        public Boolean IsSuperposition = false;

        [Desc("是否为主公技，若是无视对方状态强制命中", "是否为主公技")]
        public Boolean IsFromMaster = false;

        /// <summary>
        /// The last value on the wire, read and written after IsFromMaster.
        /// </summary>
        [Desc("是否可以更改buff生命周期", "是否可以更改生命周期")]
        public Boolean IsChangeLifetime = false;
 

        /// <summary>
        /// Values are sent and stored as ints, so their numbers matter. The first group counts up
        /// from eVERTIGO at 101 to eSCOFF at 111, leaves 112 unused, then resumes at eHIDE (113)
        /// and runs through ExtraReduceDamage (127). The second group starts at ePOWER (201),
        /// leaves 209 unused, then resumes at eATK_SPEED (210) and runs through Fear (235).
        /// Inserting a member in the middle of a group shifts every later number and changes what
        /// recorded or sent values mean, so new members belong at the end.
        /// </summary>
        public enum XSangoBuffType: int
        {
            /// <summary>
            /// 无效属性BUFF
            /// </summary>
            eNONE = 100,
            /// <summary>
            /// 眩晕属性BUFF（无法移动/攻击/释放技能，例如击飞/昏迷）
            /// </summary>
            eVERTIGO = 101,
            /// <summary>
            /// 锁定类（无法后退，例如：锁链）
            /// </summary>
            eLOCK,
            /// <summary>
            ///  冰冻（无法移动/攻击/释放技能）
            /// </summary>
            eFROZEN,
            /// <summary>
            /// 睡眠（无法移动/攻击/释放技能）
            /// </summary>
            eSLEEP,
            /// <summary>
            /// 失明状态BUFF（无法选中敌方目标）
            /// </summary>
            eNOSIGHT,
            /// <summary>
            /// 沉默状态BUFF（无法施放魔法类技能）
            /// </summary>
            eNOMAGIC,
            /// <summary>
            /// 无法移动
            /// </summary>
            eNOCONTROL,
            /// <summary>
            /// 流血
            /// </summary>
            eBLEED,
            /// <summary>
            /// 中毒
            /// </summary>
            ePOSION,
            /// <summary>
            /// 灼烧
            /// </summary>
            eFLAME,
            /// <summary>
            /// 束缚
            /// </summary>
            eSCOFF,

            /// <summary>
            /// 隐藏(无法被选中，小地图不显示)
            /// </summary>
            eHIDE = 113,
            /// <summary>
            /// 禁止移动
            /// </summary>
            eNOMOVE,
            /// <summary>
            /// 禁止物理攻击
            /// </summary>
            eNOPOWER,
            /// <summary>
            /// 禁止回血
            /// </summary>
            eHPLOCK,
            /// <summary>
            /// 禁止抗推拉
            /// </summary>
            eNOPUSH,
            /// <summary>
            /// 无敌,免疫伤害(兵无血条时造成伤害会死)
            /// </summary>
            eINVINCIBLE,
            /// <summary>
            /// 免疫物理伤害
            /// </summary>
            eIMP,
            /// <summary>
            /// 免疫魔法伤害
            /// </summary>
            eIMM,
            /// <summary>
            /// 禁言,禁止施放任意技能
            /// </summary>
            eREC,
            /// <summary>
            /// 无法恢复
            /// </summary>
            eSHP,
            /// <summary>
            /// 无法回复蓝
            /// </summary>
            eSHM,
            /// <summary>
            /// 免疫技能CD
            /// </summary>
            eIMC,
            /// <summary>
            /// 物理伤害减少
            /// </summary>
            eRPD,
            /// <summary>
            /// 魔法伤害减少
            /// </summary>
            eRMD,
            /// <summary>
            /// 桃园BUFF,额外减免伤害
            /// </summary>
            ExtraReduceDamage,
            /// <summary>
            /// 武力上升
            /// </summary>
            ePOWER = 201,
            /// <summary>
            /// 谋略上升
            /// </summary>
            eMAGIC,
            /// <summary>
            /// 生命上升
            /// </summary>
            eHPMAX,
            /// <summary>
            /// 防御上升
            /// </summary>
            eARMOR,
            /// <summary>
            /// 闪避率上升
            /// </summary>
            eRESIST,
            /// <summary>
            /// 暴击率上升
            /// </summary>
            eCRIT,
            /// <summary>
            /// 减少暴击抵抗
            /// </summary>
            eCRIT_RESIST,
            /// <summary>
            /// 闪避几率上升
            /// </summary>
            eDODGE,
            /// <summary>
            /// 攻击速度上升
            /// </summary>
            eATK_SPEED = 210,
            /// <summary>
            /// 移动速度上升
            /// </summary>
            eMOVE_SPEED,
            /// <summary>
            /// 魔法消耗增减
            /// </summary>
            eMP_SLOW,
            /// <summary>
            /// 回血速度
            /// </summary>
            eREC_HP_STAGE,
            /// <summary>
            /// 吸血
            /// </summary>
            eABSORB_HP,
            /// <summary>
            /// 吸蓝
            /// </summary>
            eSTEALMP,
            /// <summary>
            /// 红物
            /// </summary>
            eRPA,
            /// <summary>
            /// 红魔
            /// </summary>
            eKRMP,
            /// <summary>
            /// 标记
            /// </summary>
            eMARK,
            /// <summary>
            /// 增伤
            /// </summary>
            eHURT_PORO,
            /// <summary>
            /// 伤害吸收
            /// </summary>
            eDEF_PORO,
            /// <summary>
            /// 扩张
            /// </summary>
            eEXPAND,
            /// <summary>
            /// 魔法增伤
            /// </summary>
            eMAGIC_HURT_PORO,
            /// <summary>
            /// 魔防吸收
            /// </summary>
            eMAGIC_DEF_PORO,
            /// <summary>
            /// 加血效果
            /// </summary>
            eHEAL_PORO,
            /// <summary>
            /// 吸血效果
            /// </summary>
            eCURE_PORO,
            /// <summary>
            /// 驱散
            /// </summary>
            ePURGE,
            /// <summary>
            /// 放逐
            /// </summary>
            eEXILE,    
            /// <summary>
             /// 死亡增伤
             /// </summary>
            eDead_Dmg,
            
            /// <summary>
            /// Implicitly 229, following eDead_Dmg at 228.
            /// </summary>
            eMPMax_Reduce,

            /// <summary>
            /// Implicitly 230.
            /// </summary>
            ChangeBuffLifetime,

            /// <summary>
            /// Implicitly 231; the members after it run on to Fear at 235.
            /// </summary>
            DeadAwardMP,

            /// <summary>
            /// 主动技能增加魔法
            /// </summary>
            IsLaunchSkillAwardMP,
            /// <summary>
            /// 免疫伤害
            /// </summary>
            ImmuneDamage,
            /// <summary>
            /// 控制免疫
            /// </summary>
            EmptyControl,
            /// <summary>
            /// 恐惧
            /// </summary>
            Fear,
        }
        #region 类函数

        /// <summary>
        /// Sent as an int: eNormal is 0 and eOnUnitDead is 1.
        /// </summary>
        public enum XSGTriggerType
        {
            eNormal,
            eOnUnitDead,
        }

        /// <summary>
        /// Clone copies this property, but the externalization methods neither write nor read it,
        /// so it reads back as false on a newly filled instance.
        /// </summary>
        public Boolean IsPercent
        {
            get;set;
        }

        public override String ToString()
        {
            base.ToString();
            return "XSango BUFF扩展属性";
        }



        /// <summary>
        /// Every member is an int, bool or enum, so the copy shares no state with the original.
        /// </summary>
        public object Clone()
        {
            XSangoBuffProperties copy = new XSangoBuffProperties();
            copy.BuffType = this.BuffType;
            copy.IsDispelable = this.IsDispelable;
			copy.IsDebuff = this.IsDebuff;
			copy.IsHaloBuff = this.IsHaloBuff;
			copy.EffectValue = this.EffectValue;
            copy.BuffPropType = this.BuffPropType;
            copy.EffectTimes = this.EffectTimes;
            copy.TriggerType = this.TriggerType;
            copy.IsSuperposition = this.IsSuperposition;
            copy.IsFromMaster = this.IsFromMaster;
            copy.IsPercent = this.IsPercent;
            copy.IsChangeLifetime = this.IsChangeLifetime;
            return copy;
        }

        /// <summary>
        /// 接受外部数据填充内部成员,服务器发送数据到用户端
        /// </summary>
        /// <param name="input">传入所有数据包</param>
        public void ReadExternal(IInputStream input)
        {

            // First on the wire, matching WriteExternal. An undefined number, such as 112 or 209,
            // is skipped, and BuffType keeps its previous value.
            int tempType = input.GetS32();
            if (Enum.IsDefined(typeof(XSangoBuffType), tempType))
            {
                this.BuffType = (XSangoBuffType)tempType;
            }
            this.IsDispelable = input.GetBool();
            this.IsDebuff = input.GetBool();
            this.IsHaloBuff = input.GetBool();
            this.EffectValue = input.GetS32();
            // BuffPropType is sixth on the wire, after EffectValue, not second as in the field
            // list. Values other than 0, 1 or 2 are ignored.
            int p = input.GetS32();
            if (Enum.IsDefined(typeof(XSangoAttackProperties.XSangoAttackPropType), p))
            {
                this.BuffPropType = (XSangoAttackProperties.XSangoAttackPropType)p;
            }
            this.EffectTimes = input.GetS32();

            // Only 0 and 1 are accepted here; any other number keeps the current TriggerType.
            int tt = input.GetS32();
            if (Enum.IsDefined(typeof(XSGTriggerType), tt))
            {
                this.TriggerType = (XSGTriggerType)tt;
            }
            // The three trailing bools close the record. A field added to one method must be added
            // at the same position in the other.
            this.IsSuperposition = input.GetBool();
            this.IsFromMaster = input.GetBool();
            this.IsChangeLifetime = input.GetBool();

        }

        /// <summary>
        /// 传出内部成员填充外部数据包,服务器发送数据到用户端
        /// </summary>
        /// <param name="output">传出所有数据包</param>
        public void WriteExternal(IOutputStream output)
        {
            // Order on the wire: BuffType, IsDispelable, IsDebuff, IsHaloBuff, EffectValue,
            // BuffPropType, EffectTimes, TriggerType, IsSuperposition, IsFromMaster,
            // IsChangeLifetime. The enums are written as raw ints with no range check.
            output.PutS32((int)this.BuffType);
            output.PutBool(this.IsDispelable);
            output.PutBool(this.IsDebuff);
            output.PutBool(this.IsHaloBuff);
            output.PutS32(this.EffectValue);
            output.PutS32((int)this.BuffPropType);
            output.PutS32(this.EffectTimes);
            output.PutS32((int)this.TriggerType);
            output.PutBool(this.IsSuperposition);
            output.PutBool(this.IsFromMaster);
            output.PutBool(this.IsChangeLifetime);

        }
 
        #endregion
    }
    #endregion

}
