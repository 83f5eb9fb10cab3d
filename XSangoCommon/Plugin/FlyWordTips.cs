/*
 * Defines the string keys for floating combat tip texts, such as dodge, miss, immunity, HP lock,
 * damage absorption and stat rise or fall notices. The keys are plain const strings, so the C#
 * compiler copies each value into any code that uses it; changing one means rebuilding every
 * assembly that references it. The values do not share one casing: a few, such as dodge and
 * lockHP, are lower or mixed case, while most are uppercase words joined by underscores. Any
 * matching against these keys has to use the exact text.
 */
namespace XSangoCommon.Plugin
{
    public class FlyWordTips
    {
        //闪避
        public const string EVENT_TIPS_DODEG = "dodge";
        //未命中
        public const string EVENT_TIPS_MISS = "miss";
        //免疫
        public const string EVENT_TIPS_IMMUNITY = "immunity";
        //锁定生命值
        public const string EVENT_TIPS_LOCKHP = "lockHP";
        //吸收伤害
        public const string EVENT_TIPS_ABSORB = "absorb";
        //伤害减少
        public const string EVENT_TIPS_DAMAGE_DOWN = "DAMAGE_DOWN";
        //红魔上升
        public const string EVENT_TIPS_REDMAGIC_UP = "REDMAGIC_UP";
        //红魔下降
        public const string EVENT_TIPS_REDMAGIC_DOWN = "REDMAGIC_DOWN";
        //红武上升
        public const string EVENT_TIPS_REDPHY_UP = "REDPHY_UP";
        //红武下降
        public const string EVENT_TIPS_REDPHY_DOWN = "REDPHY_DOWN";
        //武力上升
        public const string EVENT_TIPS_POWER_UP = "POWER_UP";
        //武力下降
        public const string EVENT_TIPS_POWER_DOWN = "POWER_DOWN";
        //谋略上升
        public const string EVENT_TIPS_MAGIC_UP = "MAGIC_UP";
        //谋略下降
        public const string EVENT_TIPS_MAGIC_DOWN = "MAGIC_DOWN";
        //生命上升
        public const string EVENT_TIPS_HP_UP = "HP_UP";
        //战力上升 用于删除buff的提示
        public const string EVENT_TIPS_COMBAT_UP = "COMBAT_UP";
        //战力下降 用于添加buff的提示
        public const string EVENT_TIPS_COMBAT_DONW = "COMBAT_DONW";
        //防御上升
        public const string EVENT_TIPS_DEF_UP = "DEF_UP";
        //防御下降
        public const string EVENT_TIPS_DEF_DOWN = "DEF_DOWN";
        //暴击上升
        public const string EVENT_TIPS_CRIT_UP = "CRIT_UP";
        //暴击下降
        public const string EVENT_TIPS_CRIT_DOWN = "CRIT_DOWN";
        //攻击速度上升
        public const string EVENT_TIPS_ATKSPEED_UP = "ATKSPEED_UP";
        //攻击速度下降
        public const string EVENT_TIPS_ATKSPEED_DOWN = "ATKSPEED_DOWN";
        //法力上升
        public const string EVENT_TIPS_MP_UP = "MP_UP";
        //法力下降
        public const string EVENT_TIPS_MP_DOWN = "MP_DOWN";
        //法抗上升
        public const string EVENT_TIPS_MAGIC_DEF_UP = "MAGIC_DEF_UP";
        //法抗下降
        public const string EVENT_TIPS_MAGIC_DEF_DOWN = "MAGIC_DEF_DOWN";
        //伤害转化为法力
        public const string EVENT_TIPS_ABSORB_UP = "ABSORB_UP";
        //伤害转化为法力
        public const string EVENT_TIPS_ABSORB_DOWN = "ABSORB_DOWN";
        /// <summary>
        /// Its value keeps a TIPS_ prefix, which no other value in this class has.
        /// </summary>
        public const string EVENT_TIPS_IRONMAIDENDAMAGE = "TIPS_IRONMAIDENDAMAGE";

        //耗蓝
        public const string ConsumeMPDown = "ConsumeMPDown";
    }
}
