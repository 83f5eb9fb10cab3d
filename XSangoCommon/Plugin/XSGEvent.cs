/*
 * Holds shared constants for combat events: a separator for buff event parameters, integer event
 * type codes, and string keys for floating-text tips. The tip strings are passed unchanged to
 * QueueXSGTipsEvent elsewhere in this document. For example, XSGFormulaHelper sends
 * EVENT_TIPS_MISS when a debuff misses and EVENT_TIPS_IRONMAIDENDAMAGE when reflected damage
 * lands. The exact text of each value is therefore what receivers see, not the constant's name.
 */
namespace XSangoCommon.Plugin
{
    public class XSGEvent
    {
        #region 其他
        public const string XSGEventSign = ",";         //buff事件参数的分隔符
        #endregion
        #region 事件类型定义
        /// <summary>
        /// The type codes are not declared in numeric order: TIPS is 1, FLOATINGNUMBER 2, MP 3 and
        /// ATK_SPEED_CHANGE 4.
        /// </summary>
        public const int EVENT_TYPE_MP = 3;             //MP事件
        public const int EVENT_TYPE_FLOATINGNUMBER = 2; //飘数字
        public const int EVENT_TYPE_TIPS = 1;           //飘字
        public const int EVENT_TYPE_ATK_SPEED_CHANGE = 4; //攻速改变时间
        #endregion

        #region TIPS类型
        /// <summary>
        /// These first tip values are lower-case words, while the stat tips from DAMAGE_DOWN on are
        /// upper-case keys; string comparison in C# is case-sensitive by default.
        /// </summary>
        public const string EVENT_TIPS_DODEG = "dodge";  //闪避提示飘字事件
        public const string EVENT_TIPS_MISS = "miss";   //miss提示飘字事件
        public const string EVENT_TIPS_IMMUNITY = "immunity"; //免疫提示飘字事件
        public const string EVENT_TIPS_LOCKHP = "lockHP"; //锁HP提示飘字事件
        public const string EVENT_TIPS_ABSORB = "absorb"; //吸收提示飘字事件
        /// <summary>
        /// Most stat keys come in _UP/_DOWN pairs, but HP has only an _UP key.
        /// </summary>
        public const string EVENT_TIPS_DAMAGE_DOWN = "DAMAGE_DOWN"; //伤害降低
        public const string EVENT_TIPS_REDMAGIC_UP = "REDMAGIC_UP"; //法伤降 降低
        public const string EVENT_TIPS_REDMAGIC_DOWN = "REDMAGIC_DOWN"; //法伤提升 降低
        public const string EVENT_TIPS_REDPHY_UP = "REDPHY_UP"; //物伤提升 降低
        public const string EVENT_TIPS_REDPHY_DOWN = "REDPHY_DOWN"; //物伤降低 降低
        public const string EVENT_TIPS_POWER_UP = "POWER_UP"; //武力增加
        public const string EVENT_TIPS_POWER_DOWN = "POWER_DOWN";
        public const string EVENT_TIPS_MAGIC_UP = "MAGIC_UP"; //智力增加
        public const string EVENT_TIPS_MAGIC_DOWN = "MAGIC_DOWN";
        public const string EVENT_TIPS_HP_UP = "HP_UP"; //HP增加
        public const string EVENT_TIPS_COMBAT_UP = "COMBAT_UP"; //战力增加
        public const string EVENT_TIPS_COMBAT_DONW = "COMBAT_DONW";//战力检查
        public const string EVENT_TIPS_DEF_UP = "DEF_UP"; //物防增加
        public const string EVENT_TIPS_DEF_DOWN = "DEF_DOWN";
        public const string EVENT_TIPS_CRIT_UP = "CRIT_UP"; //物爆增加
        public const string EVENT_TIPS_CRIT_DOWN = "CRIT_DOWN";
        public const string EVENT_TIPS_ATKSPEED_UP = "ATKSPEED_UP"; //攻速增加
        public const string EVENT_TIPS_ATKSPEED_DOWN = "ATKSPEED_DOWN";
        public const string EVENT_TIPS_MP_UP = "MP_UP"; //MP增加
        public const string EVENT_TIPS_MP_DOWN = "MP_DOWN";
        public const string EVENT_TIPS_MAGIC_DEF_UP = "MAGIC_DEF_UP"; //法防增加
        public const string EVENT_TIPS_MAGIC_DEF_DOWN = "MAGIC_DEF_DOWN";
        public const string EVENT_TIPS_ABSORB_UP = "ABSORB_UP"; //吸血增加
        public const string EVENT_TIPS_ABSORB_DOWN = "ABSORB_DOWN";
        /// <summary>
        /// Unlike the other tip keys, this value carries a TIPS_ prefix; XSGFormulaHelper queues it
        /// on the unit whose reflect stat dealt the damage.
        /// </summary>
        public const string EVENT_TIPS_IRONMAIDENDAMAGE = "TIPS_IRONMAIDENDAMAGE";
        #endregion
    }
}
