/*
 * Holds a unit's combat stats for the XSango plugin and moves them between instances and byte
 * streams. Most numeric stats live in Int32Encryption or Int16Encryption wrappers, and they are
 * read and written only through property accessors that call Decryption and Encryption. Clone
 * copies members one by one. WriteExternal and ReadExternal put and get the serialized stats in
 * one fixed order that both methods must keep. Skill levels arrive in the SkillInfo list and are
 * looked up through two dictionaries that InitUnitPropertiesData builds, so that call must follow
 * any fill of SkillInfo before lookups see the entries. A second class supplies trigger properties
 * that put nothing on the wire.
 */
using System.Collections.Generic;
using CommonLang.Property;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonLang.Property.Editor;

using CommonAI.Zone;
using CommonAI.Zone.Instance;

using XSangoCommon.Zone;
using CommonAI.Zone.Instance.Formula;



namespace XSangoCommon.Plugin 
{
	/// <summary>
	/// XSango单位扩展属性,这些属性由XSango插件维护。
	/// </summary>
	[Desc("武将单位战斗属性")]
	[MessageType(0x000B0001)]
	public class XSangoUnitProperties : IUnitProperties
	{
		#region 变量

        /// <summary>
        /// ExtraData1, ExtraData2 and ExtraData3 are plain floats with no Desc. Neither Clone nor
        /// WriteExternal nor ReadExternal touches them, so a clone or a freshly read instance has 0
        /// in all three.
        /// </summary>
        public float ExtraData1;
        public float ExtraData2;
        public float ExtraData3;

        [Desc("当前气血/血量", "基础属性")]
        public int HP
        {
            // Every stat accessor in this region follows this path: the getter returns the
            // wrapper's Decryption() and the setter passes the value to Encryption. The class
            // keeps no plain int field for the stat.
            get { return encHP.Decryption(); }
            set { encHP.Encryption(value); }
        }
        /// <summary>
        /// The wrapper is constructed with 300. The other stat wrappers are set up the same way,
        /// either with a number or with no argument.
        /// </summary>
        private Int32Encryption encHP = new Int32Encryption(300);

        [Desc("最大气血/血量 为0是 默认取当前HP值", "基础属性", false)]
        public int HPMax
        {
            get { return encHPMax.Decryption(); }
            set { encHPMax.Encryption(value); }
        }
        private Int32Encryption encHPMax = new Int32Encryption();

        [Desc("气血恢复/血量恢复(废弃无用)", "基础属性")]
        public int HPRecover
        {
            get { return encHPRecover.Decryption(); }
            set { encHPRecover.Encryption(value); }
        }
        private Int32Encryption encHPRecover = new Int32Encryption();

        /// <summary>
        /// 物攻
        /// </summary>
        [Desc("武力/物攻", "基础属性")]
        public int PhysicsAttack
        {
            get { return encPA.Decryption(); }
            set { encPA.Encryption(value); }
        }
        //物攻 基础值 100  
        private Int32Encryption encPA = new Int32Encryption(100);

        /// <summary>
        /// 物防
        /// </summary>
        [Desc("护甲/物防", "基础属性")]
        public int PhysicsDefense
        {
            get { return encPD.Decryption(); }
            set { encPD.Encryption(value); }
        }
        
        private Int32Encryption encPD = new Int32Encryption();

        /// <summary>
        /// 魔攻
        /// </summary>
        [Desc("智力/魔攻", "基础属性")]
        public int MagicAttack
        {
            get { return encMA.Decryption(); }
            set { encMA.Encryption(value); }
        }
        /// <summary>
        /// MagicAttack's wrapper is built with 80 and MagicDefence's with 8, while PhysicsDefense's
        /// takes no argument.
        /// </summary>
        private Int32Encryption encMA = new Int32Encryption(80);

        /// <summary>
        /// 魔防
        /// </summary>
        [Desc("魔抗/魔防", "基础属性")]
        public int MagicDefence
        {
            get { return encMD.Decryption(); }
            set { encMD.Encryption(value); }
        }
        private Int32Encryption encMD = new Int32Encryption(8);
  
        /// <summary>
        /// 暴击值
        /// </summary>
        [Desc("暴击值", "基础属性")]
        public int CriticalStrike
        {
            get { return encCS.Decryption(); }
            set { encCS.Encryption(value); }
        }
        /// <summary>
        /// CriticalStrike's wrapper is built with 200, but the rate wrappers beside it are built
        /// with no argument or with 0.
        /// </summary>
        private Int32Encryption encCS = new Int32Encryption(200);

        /// <summary>
        /// 暴击率 0 - 10000（万分制）
        /// </summary>
        [Desc("暴击率（0-10000）", "基础属性")]
        public int CriticalStrikeRate
        {
            // On the ten-thousandths scale, 2500 reads as 25% and 10000 as 100%. The setter stores
            // whatever int it is given and does not clamp to that range.
            get { return encCSR.Decryption(); }
            set { encCSR.Encryption(value); }
        }
        private Int32Encryption encCSR = new Int32Encryption();

        /// <summary>
        /// 抗暴击值
        /// </summary>
        [Desc("抗暴击值", "基础属性")]
        public int CriticalStrikeDefense
        {
            get { return encCSD.Decryption(); }
            set { encCSD.Encryption(value); }
        }
        private Int32Encryption encCSD = new Int32Encryption(0);

        /// <summary>
        /// 抗暴击率 0 - 10000（万分制）
        /// </summary>
        [Desc("抗暴击率（0-10000）", "基础属性")]
        public int CriticalStrikeDefenseRate
        {
            get { return encCSDR.Decryption(); }
            set { encCSDR.Encryption(value); }
        }
        private Int32Encryption encCSDR = new Int32Encryption(0);

        [Desc("每场战斗结束后，武将恢复的生命值", "关卡属性")]
        public int RecoverHPStage
        {
            get { return encRHPS.Decryption(); }
            set { encRHPS.Encryption(value); }
        }
        
        /// <summary>
        /// The two per-stage recovery stats, RecoverHPStage and RecoverMPStage, are each built with
        /// 100.
        /// </summary>
        private Int32Encryption encRHPS = new Int32Encryption(100);
        

        /// <summary>
        /// 万分制
        /// </summary>
        [Desc("命中率 万分比,默认10000,有效范围[0,10000]", "扩展属性")]
        public int HitRate
        {
            get { return encHR.Decryption(); }
            set { encHR.Encryption(value); }
        }
        /// <summary>
        /// HitRate's wrapper is built with 10000, the full 100% on this scale, while DodgeRate's
        /// has no argument.
        /// </summary>
        private Int32Encryption encHR = new Int32Encryption(10000);

        /// <summary>
        /// 万分制
        /// </summary>
        [Desc("闪避率 万分比,默认0,有效范围[0,10000]", "扩展属性")]
        public int DodgeRate
        {
            get { return encDR.Decryption(); }
            set { encDR.Encryption(value); }
        }
        private Int32Encryption encDR = new Int32Encryption();

        /// <summary>
        /// 动作帧+攻速影响出招间隔
        /// 万分制
        /// </summary>
        [Desc("动作帧和出招间隔都会缩短,万分比格式,0表示正常", "扩展属性")]
        public int AttackSpeedRate
        {
            // On the ten-thousandths scale used here, 2000 would read as a 20% shortening, and 0
            // keeps normal timing.
            get { return encASR.Decryption(); }
            set { encASR.Encryption(value); }
        }
        private Int32Encryption encASR = new Int32Encryption();


        /// <summary>
        /// 令敌人护甲降低（物理）
        /// 万分制
        /// [0,10000]之间
        /// </summary>
        [Desc("忽视敌人护甲(降低敌人物防),万分比,默认0,有效范围[0,10000]", "扩展属性")]
        public int ReducePhysicsDefense
        {
            // The documented range is [0,10000], but nothing in this class enforces it. A value
            // such as 12000 is stored as given.
            get { return encRPD.Decryption(); }
            set { encRPD.Encryption(value); }
        }
        private Int32Encryption encRPD = new Int32Encryption();

        /// <summary>
        /// 令敌人魔抗降低（魔法）
        /// 万分制
        /// [0,10000]之间
        /// </summary>
        [Desc("忽视敌人魔抗(降低敌人法防),万分比,默认0,有效范围[0,10000]", "扩展属性")]
        public int ReduceMagicDefense
        {
            get { return encRMD.Decryption(); }
            set { encRMD.Encryption(value); }
        }
        private Int32Encryption encRMD = new Int32Encryption();

        /// <summary>
        /// 怒气
        /// </summary>
        [Desc("怒气魔法值", "扩展属性")]
        public int MP
        {
            get { return encMP.Decryption(); }
            set { encMP.Encryption(value); }
        }
        private Int32Encryption encMP = new Int32Encryption();

        [Desc("每场战斗结束后，武将恢复的怒气", "关卡属性")]
        public int RecoverMPStage
        {
            get { return encRMPS.Decryption(); }
            set { encRMPS.Encryption(value); }
        }
        private Int32Encryption encRMPS = new Int32Encryption(100);

        /// <summary>
        /// 怒气上限
        /// </summary>
        [Desc("怒气上限,默认1000", "扩展属性")]
        public int MPMax
        {
            get { return encMPM.Decryption(); }
            set { encMPM.Encryption(value); }
        }
        /// <summary>
        /// MPMax's wrapper is built with 1000, the default named in its Desc.
        /// </summary>
        private Int32Encryption encMPM = new Int32Encryption(1000);

        [Desc("怒气上限减少 ,万分比格式,默认为0", "扩展属性")]
        public int MPMaxReduceRate
        {
            get { return encMPMRR.Decryption(); }
            set { encMPMRR.Encryption(value); }
        }
        private Int32Encryption encMPMRR = new Int32Encryption();

        /// <summary>
        /// 额外获得怒气值,攻击
        /// 攻击实际怒气值 = 基础怒气值 + 额外怒气值
        /// </summary>
        [Desc("额外获得怒气值，攻击获得的怒气 = 基础值 + 额外值", "扩展属性")]
        public int MPExtra
        {
            get { return encMPE.Decryption(); }
            set { encMPE.Encryption(value); }
        }
        private Int32Encryption encMPE = new Int32Encryption();

        /// <summary>
        /// 击杀获得 = 基础怒气值 + 额外怒气值
        /// 基础怒气值 300
        /// </summary>
        [Desc("击杀单位获得怒气值，怒气 = 基础值（300） + 额外值", "扩展属性")]
        public int KillRewardMP
        {
            // Only the extra part is held here. The base of 300 in the comment above is not stored
            // anywhere in this class.
            get { return encKRMP.Decryption(); }
            set { encKRMP.Encryption(value); }
        }
        private Int32Encryption encKRMP = new Int32Encryption();

        /// <summary>
        /// 暴击伤害 万分制 默认为15000
        /// 8000 = 80%
        /// </summary>
        [Desc("暴击造成伤害,万分比格式,默认为15000", "扩展属性", false)]
        public int CricalStrikeDamageRate
        {
            // The wrapper is built with 15000, which reads as 150% on the ten-thousandths scale.
            // The Add and Reduce rates below it start from no argument.
            get { return encCSDmgR.Decryption(); }
            set { encCSDmgR.Encryption(value); }
        }
        private Int32Encryption encCSDmgR = new Int32Encryption(15000);

        /// <summary>
        /// 暴击伤害增加 万分比 默认0
        /// </summary>
        [Desc("暴击伤害增加,万分比格式,默认为0", "扩展属性")]
        public int CricalStrikeDamageAddRate
        {
            get { return encCSDAR.Decryption(); }
            set { encCSDAR.Encryption(value); }
        }
        private Int32Encryption encCSDAR = new Int32Encryption();

        /// <summary>
        /// 暴击伤害减少 万分比 默认0
        /// </summary>
        [Desc("暴击伤害减少,万分比格式,默认为0", "扩展属性")]
        public int CricalStrikeDamageReduceRate
        {
            get { return encCSDRR.Decryption(); }
            set { encCSDRR.Encryption(value); }
        }
        private Int32Encryption encCSDRR = new Int32Encryption();

        /// <summary>
        /// 施法速度 万分比(废弃)
        /// </summary>
        [Desc("施法速度(废弃)", "扩展属性", false)]
        public int SkillCDSpeedRate
        {
            get { return encSCDSR.Decryption(); }
            set { encSCDSR.Encryption(value); }
        }
        private Int32Encryption encSCDSR = new Int32Encryption();

        /// <summary>
        /// 治疗效果增加 万分比 默认0
        /// </summary>
        [Desc("释放治疗技能的整体治疗效果提升,万分比格式,默认为0", "扩展属性")]
        public int CureAllAddRate
        {
            get { return encCAAR.Decryption(); }
            set { encCAAR.Encryption(value); }
        }
        private Int32Encryption encCAAR = new Int32Encryption();

        /// <summary>
        /// 移动速度 万分比 默认10000
        /// 会影响武将的移动速度
        /// </summary>
        [Desc("影响武将的移动速度,万分比格式,默认为10000", "扩展属性")]
        public int MoveSpeedRate
        {
            get { return encMSR.Decryption(); }
            set { encMSR.Encryption(value); }
        }
        private Int32Encryption encMSR = new Int32Encryption(10000);

        /// <summary>
        /// 吸血 万分比 默认0
        /// </summary>
        [Desc("对抗中攻击目标会根据造成的伤害为自己恢复生命,万分比格式,默认为0", "特殊属性")]
        public int AbsorbHP
        {
            get { return encAHP.Decryption(); }
            set { encAHP.Encryption(value); }
        }
        /// <summary>
        /// AbsorbHP is given on the ten-thousandths scale, so 1000 reads as 10% of the damage
        /// dealt.
        /// </summary>
        private Int32Encryption encAHP = new Int32Encryption(0);

        /// <summary>
        /// 偷取怒气 万分比 默认0
        /// </summary>
        [Desc("对抗中偷取目标的怒气，效果为目标的怒气减少，自己的怒气增加,万分比格式,默认为0", "特殊属性")]
        public int StealMP
        {
            get { return encSMP.Decryption(); }
            set { encSMP.Encryption(value); }
        }
        private Int32Encryption encSMP = new Int32Encryption(0);

        /// <summary>
        /// 免疫控制状态, 用逗号隔开
        /// </summary>
        [Desc("免疫状态控制,逗号隔开", "特殊属性")]
        public string ImmuneState = "";

        /// <summary>
        /// 反弹物攻伤害,万分比, 默认为0
        /// </summary>
        [Desc("反弹武力伤害，不会反弹智力伤害,万分比格式,默认为0", "特殊属性")]
        public int ReboundPhyAtt
        {
            get { return encRPA.Decryption(); }
            set { encRPA.Encryption(value); }
        }
        private Int32Encryption encRPA = new Int32Encryption();

        /// <summary>
        /// The value, including the -1 that the Desc describes, is stored as given. Any shield
        /// handling happens outside this class.
        /// </summary>
        [Desc("吸收武力(物理)伤害，当吸收量超过设定值时护盾失效,当设定值为-1时，可无限吸收武力(物理)伤害", "特殊属性")]
        public int AbsorbPhyAtt
        {
            get { return encAPA.Decryption(); }
            set { encAPA.Encryption(value); }
        }
        private Int32Encryption encAPA = new Int32Encryption();

        [Desc("吸收智力(魔法)伤害，当吸收量超过设定值时护盾失效,当设定值为-1时，可无限吸收智力(魔法)伤害", "特殊属性")]
        public int AbsorbMagAtt
        {
            get { return encAMA.Decryption(); }
            set { encAMA.Encryption(value); }
        }
        private Int32Encryption encAMA = new Int32Encryption();

        /// <summary>
        /// 提升武将所有技能的等级
        /// </summary>
        [Desc("提升武将所有技能的等级", "技能属性")]
        public int AddAllSkillLv
        {
            // AddAllSkillLv is a separate stat. It does not change the levels held in SkillInfo or
            // in the lookup maps.
            get { return encAASL.Decryption(); }
            set { encAASL.Encryption(value); }
        }
        private Int32Encryption encAASL = new Int32Encryption(0);

        /// <summary>
        /// 循环释放技能序列
        /// 逗号隔开
        /// </summary>
        [Desc("循环释放技能序列, 用逗号隔开", "技能属性")]
        public string LaunchSkillQueue = "";

        /// <summary>
        /// 已经激活的技能
        /// 逗号隔开
        /// </summary>
        [Desc("已经激活的技能, 用逗号隔开,默认全部激活为空", "技能属性")]
        public string LaunchSkillActive = "";

        /// <summary>
        /// 释放技能间隔 毫秒值
        /// </summary>
        [Desc("释放技能之间间隔 毫秒数 默认2000", "技能属性")]
        public int LaunchSkillInterval
        {
            // The interval is in milliseconds, so the wrapper's 2000 is two seconds.
            get { return encLSI.Decryption(); }
            set { encLSI.Encryption(value); }
        }
        private Int32Encryption encLSI = new Int32Encryption(2000);

        /// <summary>
        /// 释放技能间隔加成 万分比
        /// </summary>
        [Desc("释放技能之间间隔加成 万分比[0-10000]", "技能属性")]
        public int LaunchSkillIntervalRate
        {
            // LaunchSkillIntervalRate is on the ten-thousandths scale, with a documented range of
            // [0-10000]; as with the other rates, the setter does not clamp.
            get { return encLSIR.Decryption(); }
            set { encLSIR.Encryption(value); }
        }
        private Int32Encryption encLSIR = new Int32Encryption();

        /// <summary>
        /// 单位技能以及对应的技能等级
        /// </summary>
        [Desc("单位技能以及对应的技能等级", "技能信息")]
        public List<SkillLevelData> SkillInfo = new List<SkillLevelData>();

        /// <summary>
        /// The Desc speaks of 100% while the wrapper holds 10000, so this family of stats uses
        /// ten-thousandths: 5000 reads as 50%.
        /// </summary>
        [Desc("攻击者物理伤害增加或减少百分比（比如：造成的伤害降低50%），默认为100%", "扩展属性")]
        public int hurtPoro
        {
            get { return encHurtPoro.Decryption(); }
            set { encHurtPoro.Encryption(value); }
        }
        private Int32Encryption encHurtPoro = new Int32Encryption(10000);
        /// <summary>
        /// defPoro starts at 0, unlike hurtPoro, which starts at 10000. The attacker-side and
        /// victim-side fields in this group have different neutral values.
        /// </summary>
        [Desc("受击者承物理受伤害增加或减少百分比（比如：受到的伤害降低50%），默认为0%", "扩展属性")]
        public int defPoro
        {
            get { return encDP.Decryption(); }
            set { encDP.Encryption(value); }
        }
        private Int32Encryption encDP = new Int32Encryption(0);
        [Desc("攻击者魔法伤害增加或减少百分比（比如：造成的伤害降低50%），默认为100%", "扩展属性")]
        public int magicHurtPoro
        {
            get { return encMHP.Decryption(); }
            set { encMHP.Encryption(value); }
        }
        private Int32Encryption encMHP = new Int32Encryption(10000);
        /// <summary>
        /// magicDefPoro mirrors defPoro and starts at 0. magicHurtPoro, curePoro and healPoro start
        /// at 10000.
        /// </summary>
        [Desc("受击者承魔法受伤害增加或减少百分比（比如：受到的伤害降低50%），默认为0%", "扩展属性")]
        public int magicDefPoro
        {
            get { return encMDP.Decryption(); }
            set { encMDP.Encryption(value); }
        }
        private Int32Encryption encMDP = new Int32Encryption(0);
        [Desc("施法者最终治疗效果增加或减少百分比（比如治疗效果降低50%），默认为100%", "扩展属性")]
        public int curePoro
        {
            get { return encCP.Decryption(); }
            set { encCP.Encryption(value); }
        }
        private Int32Encryption encCP = new Int32Encryption(10000);
        [Desc("单位受终治疗效果增加或减少百分比（比如治疗效果降低50%），默认为100%", "扩展属性")]
        public int healPoro
        {
            get { return encHealPoro.Decryption(); }
            set { encHealPoro.Encryption(value); }
        }
        private Int32Encryption encHealPoro = new Int32Encryption(10000);

        /// <summary>
        /// combatValue is built with 0 and is cloned and serialized like the other Int32 stats.
        /// </summary>
        [Desc("战斗力.", "扩展属性")]
        public int combatValue
        {
            get { return encCV.Decryption(); }
            set { encCV.Encryption(value); }
        }
        private Int32Encryption encCV = new Int32Encryption(0);

        [Desc("重生等待时间.", "扩展属性")]
        public int rebirthTimeMS
        {
            get { return encRTMS.Decryption(); }
            set { encRTMS.Encryption(value); }
        }
        private Int32Encryption encRTMS = new Int32Encryption(0);

        [Desc("可重生次数.", "扩展属性")]
        public int rebirthTimes
        {
            get { return encRT.Decryption(); }
            set { encRT.Encryption(value); }
        }
        private Int32Encryption encRT = new Int32Encryption(0);

        /// <summary>
        /// dmgPoro starts at 0 and is written and read as S32, after rebirthTimes in the Clone
        /// order.
        /// </summary>
        [Desc("最终伤害加成，对应于公会副本，默认为0", "扩展属性")]
        public int dmgPoro
        {
            get { return encDmgPoro.Decryption(); }
            set { encDmgPoro.Encryption(value); }
        }
        private Int32Encryption encDmgPoro = new Int32Encryption(0);

        /// <summary>
        /// From here some stats use Int16Encryption, so they hold a short. 10000 fits, but any
        /// value above 32767 cannot be assigned without a cast. These stats travel as S16.
        /// </summary>
        [Desc("中buff时候改变生命周期，默认为10000", "万分比格式")]
        public short ChangeBuffLifetime
        {
            get { return encCBL.Decryption(); }
            set { encCBL.Encryption(value); }
        }
        private Int16Encryption encCBL = new Int16Encryption(10000);

        /// <summary>
        /// On the ten-thousandths scale, 10000 reads as a certain chance and 5000 as half.
        /// </summary>
        [Desc("死亡时候击杀者获得怒气几率，默认为10000", "万分比格式")]
        public short DeadAwardMP
        {
            get { return encDAMP.Decryption(); }
            set { encDAMP.Encryption(value); }
        }
        private Int16Encryption encDAMP = new Int16Encryption(10000);

        /// <summary>
        /// IsLaunchSkillAwardMP is a plain bool with no wrapper and starts as true. It is cloned
        /// and written with PutBool.
        /// </summary>
        [Desc("是否释放技能时获得怒气", "开关bool值")]
        public bool IsLaunchSkillAwardMP = true;

        /// <summary>
        /// Because the type is short, the largest value is 32767, which on this scale is 327.67%.
        /// </summary>
        [Desc("攻击者最终造成伤害额外增加，默认为0", "万分比格式")]
        public short ExtraAddDamage
        {
            get { return encEAD.Decryption(); }
            set { encEAD.Encryption(value); }
        }
        private Int16Encryption encEAD = new Int16Encryption();

        [Desc("是否是女性，默认为false为男", "开关bool值")]
        public bool IsFemale = false;

        /// <summary>
        /// InvincibleAttackDamage has no Desc attribute, unlike its neighbours. It is still cloned
        /// and serialized as S32, between IsFemale and IsElement.
        /// </summary>
        public int InvincibleAttackDamage
        {
            get { return encIAD.Decryption(); }
            set { encIAD.Encryption(value); }
        }
        private Int32Encryption encIAD = new Int32Encryption();

        [Desc("是否是元素武将(左慈),只能有一个武将，默认为false", "开关bool值")]
        public bool IsElement = false;

        /// <summary>
        /// Like ExtraAddDamage, this short on the ten-thousandths scale tops out at 32767.
        /// </summary>
        [Desc("受击者最终承受伤害额外减少，默认为0", "万分比格式")]
        public short ExtraReduceDamage
        {
            get { return encERD.Decryption(); }
            set { encERD.Encryption(value); }
        }
        private Int16Encryption encERD = new Int16Encryption();

        /// <summary>
        /// MakeAvatarSkillQueue is the last field in the stream format. It is written and read
        /// after ExtraReduceDamage.
        /// </summary>
        [Desc("变身循环释放技能序列, 用逗号隔开", "技能属性")]
        public string MakeAvatarSkillQueue = "";

        /// <summary>
        /// Virtual stays null until OnInit runs, because only OnInit assigns it. Clone does not
        /// copy it, so a clone needs its own OnInit before Virtual is used.
        /// </summary>
        public XSangoVirtualUnit Virtual { get; private set; }
		#endregion

        /// <summary>
        /// Summoner can be set only from inside this assembly. Clone copies the reference, so a
        /// clone and its source point at the same summoner object. The field is not serialized.
        /// </summary>
        public XSangoCommon.Zone.XSangoUnit Summoner
        {
            get;
            internal set;
        }

        /// <summary>
        /// mustCritNextAction, needRemoveMustCritNextAction and deadTriggerDmg are plain public
        /// fields. Clone copies them, but WriteExternal and ReadExternal skip them, so a read
        /// leaves them at whatever the instance already held.
        /// </summary>
        public bool mustCritNextAction = false;

        public int needRemoveMustCritNextAction = 0;

        public bool deadTriggerDmg = false;

        /// <summary>
        /// OnInit reads owner.info and builds a new XSangoVirtualUnit from the owner, that info and
        /// this object. A second call replaces the previous Virtual.
        /// </summary>
        public void OnInit(InstanceUnit owner)
        {
            UnitInfo info = owner.info;
            Virtual = new XSangoVirtualUnit(owner, info, this);
        }

        public override string ToString()
        {
            return "XSango 单位扩展属性";
        }

		public object Clone()
		{
            // The copy starts as a new instance, so each wrapper first holds its constructor value
            // and is then overwritten by the property sets below. Members not set here, such as
            // ExtraData1 to ExtraData3 and Virtual, keep the new instance's values.
            XSangoUnitProperties result = new XSangoUnitProperties();
            result.Summoner = this.Summoner;
            result.HP = this.HP;

            result.HPMax = this.HPMax;
            result.HPRecover = this.HPRecover;
            result.PhysicsAttack = this.PhysicsAttack;
            result.PhysicsDefense = this.PhysicsDefense;
            result.MagicAttack = this.MagicAttack;
            result.MagicDefence = this.MagicDefence;
            result.CriticalStrike = this.CriticalStrike;
            result.CriticalStrikeRate = this.CriticalStrikeRate;
            result.CriticalStrikeDefense = this.CriticalStrikeDefense;
            result.CriticalStrikeDefenseRate = this.CriticalStrikeDefenseRate;
            result.RecoverHPStage = this.RecoverHPStage;
            result.RecoverMPStage = this.RecoverMPStage;
            result.HitRate = this.HitRate;
            result.DodgeRate = this.DodgeRate;
            result.AttackSpeedRate = this.AttackSpeedRate;
            result.ReducePhysicsDefense = this.ReducePhysicsDefense;
            result.ReduceMagicDefense = this.ReduceMagicDefense;
            result.MP = this.MP;
            result.MPMax = this.MPMax;
            result.MPMaxReduceRate = this.MPMaxReduceRate;
            result.MPExtra = this.MPExtra;
            result.KillRewardMP = this.KillRewardMP;
            result.CricalStrikeDamageRate = this.CricalStrikeDamageRate;
            result.CricalStrikeDamageAddRate = this.CricalStrikeDamageAddRate;
            result.CricalStrikeDamageReduceRate = this.CricalStrikeDamageReduceRate;
            result.SkillCDSpeedRate = this.SkillCDSpeedRate;
            result.CureAllAddRate = this.CureAllAddRate;
            result.MoveSpeedRate = this.MoveSpeedRate;
            result.AbsorbHP = this.AbsorbHP;
            result.StealMP = this.StealMP;
            // Strings are immutable in .NET. Assigning a new ImmuneState or skill queue string on
            // either object later does not affect the other.
            result.ImmuneState = this.ImmuneState;
            result.ReboundPhyAtt = this.ReboundPhyAtt;
            result.AbsorbPhyAtt = this.AbsorbPhyAtt;
            result.AbsorbMagAtt = this.AbsorbMagAtt;
            result.AddAllSkillLv = this.AddAllSkillLv;
            result.LaunchSkillQueue = this.LaunchSkillQueue;
            result.LaunchSkillActive = this.LaunchSkillActive;
            result.LaunchSkillInterval = this.LaunchSkillInterval;
            result.LaunchSkillIntervalRate = this.LaunchSkillIntervalRate;
            // The clone gets its own list holding the source's elements, so adding or removing on
            // one list leaves the other unchanged. A null SkillInfo makes the List constructor
            // throw ArgumentNullException.
            result.SkillInfo = new List<SkillLevelData>(this.SkillInfo);
            // The level map is copied directly, so levels changed through SetSkillLv carry over
            // even though they are not in SkillInfo. The open levels come along with it.
            result.mSkillInfoMap = new Dictionary<int, int>(this.mSkillInfoMap);
            result.mSkillOpenLv = new Dictionary<int, int>(this.mSkillOpenLv);

            result.hurtPoro = this.hurtPoro;
            result.defPoro = this.defPoro;
            result.magicHurtPoro = this.magicHurtPoro;
            result.magicDefPoro = this.magicDefPoro;
            result.curePoro = this.curePoro;
            result.healPoro = this.healPoro;

            result.combatValue = this.combatValue;

            result.rebirthTimeMS = this.rebirthTimeMS;
            result.rebirthTimes = this.rebirthTimes;

            // These per-action flags are copied even though the stream format leaves them out, so
            // they survive Clone but not a write and read.
            result.mustCritNextAction = this.mustCritNextAction;
            result.deadTriggerDmg = this.deadTriggerDmg;
            result.needRemoveMustCritNextAction = this.needRemoveMustCritNextAction;

            result.dmgPoro = this.dmgPoro;

            result.ChangeBuffLifetime = this.ChangeBuffLifetime;
            result.DeadAwardMP = this.DeadAwardMP;
            result.IsLaunchSkillAwardMP = this.IsLaunchSkillAwardMP;
            result.ExtraAddDamage = this.ExtraAddDamage;
            result.IsFemale = this.IsFemale;
            result.InvincibleAttackDamage = this.InvincibleAttackDamage;
            result.IsElement = this.IsElement;
            result.ExtraReduceDamage = this.ExtraReduceDamage;
            result.MakeAvatarSkillQueue = this.MakeAvatarSkillQueue;

            return result;
		}

        /// <summary>
        /// The order and width of every call here define the stream format. ReadExternal must read
        /// the same items in the same order: inserting or dropping one call on only one side shifts
        /// every later value.
        /// </summary>
        public void WriteExternal(CommonLang.IO.IOutputStream output)
		{
            // The stream starts with the 31 S32 stats from HP to StealMP. ImmuneState follows as
            // UTF, then more S32 stats with two UTF strings between them.
            output.PutS32(this.HP);
            output.PutS32(this.HPMax);
            output.PutS32(this.HPRecover);
            output.PutS32(this.PhysicsAttack);
            output.PutS32(this.PhysicsDefense);
            output.PutS32(this.MagicAttack);
            output.PutS32(this.MagicDefence);
            output.PutS32(this.CriticalStrike);
            output.PutS32(this.CriticalStrikeRate);
            output.PutS32(this.CriticalStrikeDefense);
            output.PutS32(this.CriticalStrikeDefenseRate);
            output.PutS32(this.RecoverHPStage);
            output.PutS32(this.RecoverMPStage);
            output.PutS32(this.HitRate);
            output.PutS32(this.DodgeRate);
            output.PutS32(this.AttackSpeedRate);
            output.PutS32(this.ReducePhysicsDefense);
            output.PutS32(this.ReduceMagicDefense);
            output.PutS32(this.MP);
            output.PutS32(this.MPMax);
            output.PutS32(this.MPMaxReduceRate);
            output.PutS32(this.MPExtra);
            output.PutS32(this.KillRewardMP);
            output.PutS32(this.CricalStrikeDamageRate);
            output.PutS32(this.CricalStrikeDamageAddRate);
            output.PutS32(this.CricalStrikeDamageReduceRate);
            output.PutS32(this.SkillCDSpeedRate);
            output.PutS32(this.CureAllAddRate);
            output.PutS32(this.MoveSpeedRate);
            output.PutS32(this.AbsorbHP);
            output.PutS32(this.StealMP);
            output.PutUTF(this.ImmuneState);
            output.PutS32(this.ReboundPhyAtt);
            output.PutS32(this.AbsorbPhyAtt);
            output.PutS32(this.AbsorbMagAtt);
            output.PutS32(this.AddAllSkillLv);
            output.PutUTF(this.LaunchSkillQueue);
            output.PutUTF(this.LaunchSkillActive);
            output.PutS32(this.LaunchSkillInterval);
            output.PutS32(this.LaunchSkillIntervalRate);
            // Only the SkillInfo list is written, with PutExt for each element. The lookup maps
            // are not written, so a level changed by SetSkillLv that differs from SkillInfo is
            // lost across a write and read.
            output.PutList<SkillLevelData>(this.SkillInfo, output.PutExt<SkillLevelData>);
            
            output.PutS32(this.hurtPoro);
            output.PutS32(this.defPoro);
            output.PutS32(this.magicHurtPoro);
            output.PutS32(this.magicDefPoro);
            output.PutS32(this.curePoro);
            output.PutS32(this.healPoro);

            output.PutS32(this.combatValue);
            output.PutS32(this.rebirthTimeMS);
            output.PutS32(this.rebirthTimes);

            // The widths change from here: four stats go out as S16, the three bools as PutBool,
            // and InvincibleAttackDamage as S32.
            output.PutS16(ChangeBuffLifetime);
            output.PutS16(DeadAwardMP);
            output.PutBool(IsLaunchSkillAwardMP);
            output.PutS16(ExtraAddDamage);
            output.PutBool(IsFemale);
            output.PutS32(InvincibleAttackDamage);
            output.PutBool(IsElement);
            output.PutS16(ExtraReduceDamage);

            // MakeAvatarSkillQueue is written last, so a reader that stops after ExtraReduceDamage
            // leaves it unread.
            output.PutUTF(MakeAvatarSkillQueue);
            
		}
		/// <summary>
		/// Each value passes through the property setters, so it lands in the wrappers. This method
		/// does not rebuild the skill lookup maps: InitUnitPropertiesData has to run afterwards.
		/// </summary>
		public void ReadExternal(CommonLang.IO.IInputStream input)
		{
            this.HP = input.GetS32();
            this.HPMax = input.GetS32();
            this.HPRecover = input.GetS32();
            this.PhysicsAttack = input.GetS32();
            this.PhysicsDefense = input.GetS32();
            this.MagicAttack = input.GetS32();
            this.MagicDefence = input.GetS32();
            this.CriticalStrike = input.GetS32();
            this.CriticalStrikeRate = input.GetS32();
            this.CriticalStrikeDefense = input.GetS32();
            this.CriticalStrikeDefenseRate = input.GetS32();
            this.RecoverHPStage = input.GetS32();
            this.RecoverMPStage = input.GetS32();
            this.HitRate = input.GetS32();
            this.DodgeRate = input.GetS32();
            this.AttackSpeedRate = input.GetS32();
            this.ReducePhysicsDefense = input.GetS32();
            this.ReduceMagicDefense = input.GetS32();
            this.MP = input.GetS32();
            this.MPMax = input.GetS32();
            this.MPMaxReduceRate = input.GetS32();
            this.MPExtra = input.GetS32();
            this.KillRewardMP = input.GetS32();
            this.CricalStrikeDamageRate = input.GetS32();
            this.CricalStrikeDamageAddRate = input.GetS32();
            this.CricalStrikeDamageReduceRate = input.GetS32();
            this.SkillCDSpeedRate = input.GetS32();
            this.CureAllAddRate = input.GetS32();
            this.MoveSpeedRate = input.GetS32();
            this.AbsorbHP = input.GetS32();
            this.StealMP = input.GetS32();
            this.ImmuneState = input.GetUTF();
            this.ReboundPhyAtt = input.GetS32();
            this.AbsorbPhyAtt = input.GetS32();
            this.AbsorbMagAtt = input.GetS32();
            this.AddAllSkillLv = input.GetS32();
            this.LaunchSkillQueue = input.GetUTF();
            this.LaunchSkillActive = input.GetUTF();
            this.LaunchSkillInterval = input.GetS32();
            this.LaunchSkillIntervalRate = input.GetS32();
            // SkillInfo is replaced by a new list from the stream. Until InitUnitPropertiesData
            // runs, the maps still answer with the old entries. Even after it runs, IDs absent
            // from the new list keep their old values.
            this.SkillInfo = input.GetList<SkillLevelData>(input.GetExt<SkillLevelData>);
     
            this.hurtPoro = input.GetS32();
            this.defPoro = input.GetS32();
            this.magicHurtPoro = input.GetS32();
            this.magicDefPoro = input.GetS32();
            this.curePoro = input.GetS32();
            this.healPoro = input.GetS32();

            this.combatValue = input.GetS32();

            this.rebirthTimeMS = input.GetS32();
            this.rebirthTimes = input.GetS32();

            // GetS16 and GetBool here match the PutS16 and PutBool calls in WriteExternal, one for
            // one.
            ChangeBuffLifetime = input.GetS16();
            DeadAwardMP = input.GetS16();
            IsLaunchSkillAwardMP = input.GetBool();
            ExtraAddDamage = input.GetS16();
            IsFemale = input.GetBool();
            InvincibleAttackDamage = input.GetS32();
            IsElement = input.GetBool();
            ExtraReduceDamage = input.GetS16();

            MakeAvatarSkillQueue = input.GetUTF();
		}

        #region 属性计算
        /// <summary>
        /// Builds the skill lookup maps from SkillInfo. Call it after SkillInfo is filled,
        /// either by ReadExternal or by direct assignment.
        /// </summary>
        public void InitUnitPropertiesData()
        {
            InitSkillInfo();
        }
        Dictionary<int, int> mSkillInfoMap = new Dictionary<int, int>();
        Dictionary<int, int> mSkillOpenLv = new Dictionary<int, int>();
        void InitSkillInfo()
        {
            // When SkillInfo is null, both maps are left exactly as they are.
            if (null == this.SkillInfo)
            {
                return;
            }
            if (null == mSkillInfoMap)
            {
                // A null level map is replaced by an empty one before filling.
                mSkillInfoMap = new Dictionary<int, int>();
            }
            foreach (SkillLevelData skillLvData in this.SkillInfo)
            {
                // A skillID already in the maps, as in a copy that Clone made of built maps, takes
                // SkillInfo's values again; neither map is cleared first.
                mSkillInfoMap[skillLvData.skillID] = skillLvData.skillLv;
                mSkillOpenLv[skillLvData.skillID] = skillLvData.skillOpenLv;
            }
        }
        /// <summary>
        /// For example, after a SkillInfo entry with skillID 1001 and skillLv 3 is loaded,
        /// GetUnitSkillLv(1001) returns 3, while an unknown ID returns 0. Callers cannot tell a
        /// missing ID from a stored level of 0.
        /// </summary>
        public int GetUnitSkillLv(int skillID)
        {
            if (null == mSkillInfoMap)
            {
                return 0;
            }
            if (mSkillInfoMap.ContainsKey(skillID))
            {
                return mSkillInfoMap[skillID];
            }
            return 0;
        }
        public int GetSkillLv(AttackSource source)
        {
            // The as-cast yields null when the attack's Properties is not XSangoAttackProperties,
            // and reading fromSkillID then throws NullReferenceException. source.Attack must also
            // be non-null.
            int skillID = (source.Attack.Properties as XSangoAttackProperties).fromSkillID;
            return GetUnitSkillLv(skillID);
        }
        /// <summary>
        /// SetSkillLv writes only the level map. SkillInfo and the open-level map stay unchanged,
        /// and an unknown ID is added. A later InitUnitPropertiesData sets the ID back to
        /// SkillInfo's level if SkillInfo lists it.
        /// </summary>
        public void SetSkillLv(int skillID, int lv)
        {
            if (null != mSkillInfoMap)
            {
                mSkillInfoMap[skillID] = lv;
            }
        }
        public int GetSkillOpenLv(AttackSource source)
        {
            // This overload has the same precondition as GetSkillLv: the attack's Properties must
            // be XSangoAttackProperties.
            int skillID = (source.Attack.Properties as XSangoAttackProperties).fromSkillID;
            return GetSkillOpenLv(skillID);
        }
        public int GetSkillOpenLv (int skillID)
        {
            int openLv = 0;
            // TryGetValue sets openLv to 0 when the ID is missing, so unknown skills report an
            // open level of 0.
            mSkillOpenLv.TryGetValue(skillID, out openLv);
            return openLv;
        }
		#endregion
    }
	/// <summary>
	/// XSango单位扩展触发器属性。
	/// </summary>
	public class XSangoUnitTriggerProperties : IUnitTriggerProperties
	{
        public override string ToString()
        {
            return "XSango 单位触发器扩展属性";
        }

        /// <summary>
        /// The copy is made by CommonLang's XmlUtil.CloneObject, not member by member. This class
        /// declares no fields of its own.
        /// </summary>
        public object Clone()
        {
            return CommonLang.Xml.XmlUtil.CloneObject<XSangoUnitTriggerProperties>(this);
        }
		/// <summary>
		/// WriteExternal writes nothing and ReadExternal reads nothing, so these properties add no
		/// bytes to a stream. Any field added later needs matching calls in both methods.
		/// </summary>
		public void WriteExternal(CommonLang.IO.IOutputStream output)
		{
		}
		public void ReadExternal(CommonLang.IO.IInputStream input)
		{
		}
    }
}
