/*
 * Central combat formula service. It rolls hit, dodge, critical and debuff-resistance outcomes,
 * scales critical damage, computes MP gains for attacking, being hit and killing, and applies
 * physical damage reflection. GetInstance creates a single instance lazily, and that instance
 * shares one Random across all its rolls. Rates are in ten-thousandths and are compared against
 * random rolls. buffHitRate is a static table that BuffHitRateInit or AddBuffHitRate must fill
 * before IsMissDebuff can find any threshold. DataRoot is a static that Init sets and that is
 * exposed read-only.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using XSangoCommon.Zone;

namespace XSangoCommon.Plugin
{
    public class XSGFormulaHelper
    {
        private Random random;
        /// <summary>
        /// Assigned inside the private constructor, which is why GetInstance discards the value of
        /// its new expression.
        /// </summary>
        private static XSGFormulaHelper mInstance = null;
        /// <summary>
        /// Maps a level gap (keys 1 to 12 after BuffHitRateInit) to the resist threshold used by
        /// IsMissDebuff. It is static, so every instance shares it, and it starts empty.
        /// </summary>
        private static Dictionary<int, int> buffHitRate = new Dictionary<int, int>();
        /// <summary>
        /// -1 means the cap has not been loaded yet; MaxCritRateLimit fills it from
        /// XSGSkillTemplateHelper on first read.
        /// </summary>
        private int maxCritRateLimit = -1;
        #region 外部访问界面
        public static EditorTemplates DataRoot
        {
            get;
            private set;
        }

        public static void Init(EditorTemplates templates)
        {
            DataRoot = templates;
        }

        private XSGFormulaHelper()
        {
            random = new Random();
            mInstance = this;
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static XSGFormulaHelper GetInstance()
        {
            // Lazily creates the single instance; the constructor stores it in mInstance.
            if (mInstance == null)
            {
                new XSGFormulaHelper();
            }
            return mInstance;
        }

        /// <summary>
        /// 是否闪
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="hitter"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public XSangoVirtualUnit.UnitBattleStatus IsMissHit(XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, Formula.AttackSource source)
        {
            //同一队友则不会miss 
            if (attacker.mUnit.Force == hitter.mUnit.Force &&
                !attacker.HasNOCONTROLBuff())
            {
                // A same-force hit returns eNone without a roll, unless the attacker has the
                // NOCONTROL buff, in which case it rolls like any other hit.
                return XSangoVirtualUnit.UnitBattleStatus.eNone;
            }

            int attackerHitRate = attacker.mMirrorProp.HitRate;

            // The hit rate is raised to at least the configured minimum, so even a very low
            // HitRate keeps that floor chance.
            attackerHitRate = Math.Max(attackerHitRate, XSGSkillTemplateHelper.GetMinHitRateLimit());

            // The roll is 0 to 9999. Example: with HitRate 9500, rolls 9501 to 9999 miss (499
            // outcomes). Dodge is only checked on rolls that already hit: a roll at or below the
            // hitter's DodgeRate gives a dodge.
            int roll = random.Next(0, 10000);

            if (roll > attackerHitRate)
            {
                return XSangoVirtualUnit.UnitBattleStatus.eMiss;
            }
            else if (roll <= hitter.mMirrorProp.DodgeRate)
            {
                return XSangoVirtualUnit.UnitBattleStatus.eDodge;
            }

            return XSangoVirtualUnit.UnitBattleStatus.eNone;
        }

        /// <summary>
        /// 最大暴击概率
        /// </summary>
        public int MaxCritRateLimit
        {
            get
            {
                // The value is cached after the first fetch, but if the helper returns a negative
                // value, every read fetches it again.
                if (maxCritRateLimit < 0)
                {
                    maxCritRateLimit = XSGSkillTemplateHelper.GetMaxCritRateLimit();
                }

                return maxCritRateLimit;
            }
        }

        /// <summary>
        /// 是否暴击
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="hitter"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public bool IsCritical(XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, Formula.AttackSource source)
        {
            bool retu = false;

            #region 暴击公式
            // Converts the attacker's CriticalStrike rating into a chance in ten-thousandths using
            // a banded curve with diminishing returns. Each band adds a base to a curve over the
            // rating above the band's start. Example: a rating of 80 gives 10000*4.8/74.8 ≈ 642,
            // about the 641 base of the next band, so the bands join almost seamlessly.
            int critStrike = 0;
            if (attacker.mMirrorProp.CriticalStrike <= 80)
            {
                critStrike = System.Convert.ToInt32(10000 * (attacker.mMirrorProp.CriticalStrike * 0.06) / (attacker.mMirrorProp.CriticalStrike * 0.06 + 70));
            }
            else if (attacker.mMirrorProp.CriticalStrike > 80 && attacker.mMirrorProp.CriticalStrike <= 1300)
            {
                critStrike = System.Convert.ToInt32(10000 * ((attacker.mMirrorProp.CriticalStrike - 80) * 0.04) / ((attacker.mMirrorProp.CriticalStrike - 80) * 0.04 + 330) + 641);
            }
            else if (attacker.mMirrorProp.CriticalStrike > 1300 && attacker.mMirrorProp.CriticalStrike <= 2200)
            {
                critStrike = System.Convert.ToInt32(10000 * ((attacker.mMirrorProp.CriticalStrike - 1300) * 0.06) / ((attacker.mMirrorProp.CriticalStrike - 1300) * 0.06 + 280) + 1929);
            }
            else if (attacker.mMirrorProp.CriticalStrike > 2200 && attacker.mMirrorProp.CriticalStrike <= 2400)
            {
                critStrike = System.Convert.ToInt32(10000 * ((attacker.mMirrorProp.CriticalStrike - 2200) * 0.06) / ((attacker.mMirrorProp.CriticalStrike - 2200) * 0.06 + 70) + 3545);
            }
            else
            {
                critStrike = System.Convert.ToInt32(10000 * ((attacker.mMirrorProp.CriticalStrike - 2400) * 0.04) / ((attacker.mMirrorProp.CriticalStrike - 2400) * 0.04 + 350) + 5008);
            }
            int critStrikeRate = attacker.mMirrorProp.CriticalStrikeRate;
            int defenseCritStrike = 0;
            // The defender's CriticalStrikeDefense goes through the same banded shape with its own
            // constants. Example: a rating of 80 gives 10000*4.8/184.8 ≈ 260, about the 259 base
            // of the next band.
            if (hitter.mMirrorProp.CriticalStrikeDefense <= 80)
            {
                defenseCritStrike = System.Convert.ToInt32(10000 * (hitter.mMirrorProp.CriticalStrikeDefense * 0.06) / (hitter.mMirrorProp.CriticalStrikeDefense * 0.06 + 180));
            }
            else if (hitter.mMirrorProp.CriticalStrikeDefense > 80 && hitter.mMirrorProp.CriticalStrikeDefense <= 1300)
            {
                defenseCritStrike = System.Convert.ToInt32(10000 * ((hitter.mMirrorProp.CriticalStrikeDefense - 80) * 0.04) / ((hitter.mMirrorProp.CriticalStrikeDefense - 80) * 0.04 + 860) + 259);
            }
            else if (hitter.mMirrorProp.CriticalStrikeDefense > 1300 && hitter.mMirrorProp.CriticalStrikeDefense <= 2200)
            {
                defenseCritStrike = System.Convert.ToInt32(10000 * ((hitter.mMirrorProp.CriticalStrikeDefense - 1300) * 0.06) / ((hitter.mMirrorProp.CriticalStrikeDefense - 1300) * 0.06 + 590) + 795);
            }
            else if (hitter.mMirrorProp.CriticalStrikeDefense > 2200 && hitter.mMirrorProp.CriticalStrikeDefense <= 2400)
            {
                defenseCritStrike = System.Convert.ToInt32(10000 * ((hitter.mMirrorProp.CriticalStrikeDefense - 2200) * 0.06) / ((hitter.mMirrorProp.CriticalStrikeDefense - 2200) * 0.06 + 210) + 1633);
            }
            else
            {
                defenseCritStrike = System.Convert.ToInt32(10000 * ((hitter.mMirrorProp.CriticalStrikeDefense - 2400) * 0.04) / ((hitter.mMirrorProp.CriticalStrikeDefense - 2400) * 0.04 + 500) + 2173);
            }
            int defenseCritStrikeRate = hitter.mMirrorProp.CriticalStrikeDefenseRate;
            // Final chance = attacker curve + flat CriticalStrikeRate − defender curve − flat
            // CriticalStrikeDefenseRate. A negative result makes a crit impossible, because the
            // roll is never below 0.
            int critRate = critStrike + critStrikeRate - defenseCritStrike - defenseCritStrikeRate;
            //防被克制的玩家暴击概率上限
            critRate = Math.Min(critRate, MaxCritRateLimit);
            // The cap has already been applied before this roll. A roll at or below critRate
            // crits, so a chance of c gives c+1 winning outcomes out of 10000; even a chance of
            // exactly 0 crits on a roll of 0.
            int roll = random.Next(0, 10000);
            if (roll > critRate)//概率漂移
            {
                retu = false;
            }
            else
            {
                retu = true;
            }
            #endregion

            return retu;
        }

        /// <summary>
        /// 获取暴击的伤害
        /// </summary>
        /// <param name="damage"></param>
        /// <param name="attacker"></param>
        /// <param name="hitter"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public int GetCriticalDamage(int damage, XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, Formula.AttackSource source)
        {
            // The multiplier in ten-thousandths is the attacker's damage rate plus bonus rate
            // minus the defender's reduction. It is floored at 1x, so a crit never deals less than
            // the base damage. Example: 15000 + 2000 − 5000 = 12000 gives 1.2x, turning 1000
            // damage into 1200; any sum below 10000 clamps to 1x.
            int atkStrikeDamageRate = attacker.mMirrorProp.CricalStrikeDamageRate + attacker.mMirrorProp.CricalStrikeDamageAddRate;
            atkStrikeDamageRate -= hitter.mMirrorProp.CricalStrikeDamageReduceRate;
            float critrate = atkStrikeDamageRate / (float)10000;
            if (critrate < 1)
            {
                critrate = 1;
            }
            // The cast to int truncates toward zero, dropping any fraction of the scaled damage.
            return (int)(damage * critrate);
        }
        
        /// <summary>
        /// 计算攻击时MP加成
        /// </summary>
        /// <param name="attacker"></param>
        /// <returns></returns>
        public int GetUnitAttackAddMP(XSangoVirtualUnit attacker)
        {
            if (attacker.mMirrorProp.IsLaunchSkillAwardMP)
            {
                // Only units flagged IsLaunchSkillAwardMP gain MP on attack; every other unit gets
                // 0.
                return 80 + attacker.mMirrorProp.MPExtra;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 计算受击时的mp加成
        /// </summary>
        /// <param name="hitter"></param>
        /// <param name="damage"></param>
        /// <returns></returns>
        public int GetUnitHitedAddMP(XSangoVirtualUnit hitter, int damage)
        {
            if (damage == 0)
                return 0;

            // MP grows by 20 for each 4.5% of max HP that the damage represents, truncated, plus a
            // flat 40. Example: MaxHP 10000 and damage 900 give 18000/450 = 40, so the method
            // returns 80. Zero damage returns 0 instead of the flat 40.
            int rate = (int)((20 * damage) / (hitter.mUnit.MaxHP * 0.045f));
            return 40 + rate;
        }

        /// <summary>
        /// 获取击杀时的mp加成
        /// </summary>
        /// <param name="attacker"></param>
        /// <returns></returns>
        public int GetKillRewardMP(XSangoVirtualUnit attacker)
        {
            if (attacker.mMirrorProp.IsLaunchSkillAwardMP)
            {
                // Uses the same IsLaunchSkillAwardMP gate as attack MP, but with a flat 300 plus
                // KillRewardMP.
                return 300 + attacker.mMirrorProp.KillRewardMP;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 铁甲伤害算法,反伤计算暂时不支持法伤
        /// </summary>
        public void CalIronMaidenDamage(int damage,XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, Formula.AttackSource source)
        {
            //反转体不会反弹，且只有物理攻击才有反弹效果
            if (source.FromBuff != null)
            {
                return;
            }

            // The attack's Properties is expected to be an XSangoAttackProperties here, because
            // the next line reads its attackPropType.
            XSangoAttackProperties attackProperties = source.Attack.Properties as XSangoAttackProperties;
            if (attackProperties.attackPropType == XSangoAttackProperties.XSangoAttackPropType.MAGIC)
            {
                return;
            }

            //反伤比例为万分比
            float rate = hitter.mMirrorProp.ReboundPhyAtt;
            if (rate <= 0)
                return;

            // Example: ReboundPhyAtt 1500 and damage 1000 reflect (int)(1000*0.15) = 150. Small
            // damage can truncate to 0, which ends the method without any event.
            rate = rate / 10000f;

            int reflectDamage = (int)(damage * rate);
            if (reflectDamage<=0)
            {
                return;
            }

            // The attacker loses the reflected HP, with its own unit passed as the second
            // argument. A tip is then queued on the hitter. Validation events go to the attacker
            // with the reflected amount, the original damage and the raw rate, and the HP-change
            // event records the loss as a negative value.
            attacker.mUnit.ReduceHP(reflectDamage, attacker.mUnit);
            hitter.mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_IRONMAIDENDAMAGE);
            attacker.mUnit.SendValidateReflectHPEvent(reflectDamage, damage, hitter.mMirrorProp.ReboundPhyAtt);
            attacker.mUnit.SendValidateUniqueHPChangeEvent(XSGValidateHPEvent.HPChange.Rebound, -reflectDamage);
            if (XSGLogger.LogEnable)
            {
                XSGLogger.GetInstance().Log(attacker.mInfo.Name + " 受单位 " + hitter.mInfo.Name + " 反伤效果影响扣血 = " + reflectDamage);
            }
        }
        #endregion

        #region 内存数据
        /// <summary>
        /// 官方给出的减法控制区hit,key为区间范围%5,%10,%15等等,value为hit
        /// 取0到10000的随机值，当大于hit时中命，反之未命
        /// </summary>
        public static void BuffHitRateInit()
        {
            // Thresholds fall by 500 per level for gaps 1 to 5, then by 1000 per level down to 500
            // at gap 12. Dictionary.Add throws ArgumentException on a duplicate key, so calling
            // this twice throws. So does calling it after AddBuffHitRate has already added one of
            // these keys.
            buffHitRate.Add(1, 9500);
            buffHitRate.Add(2, 9000);
            buffHitRate.Add(3, 8500);
            buffHitRate.Add(4, 8000);
            buffHitRate.Add(5, 7500);
            buffHitRate.Add(6, 6500);
            buffHitRate.Add(7, 5500);
            buffHitRate.Add(8, 4500);
            buffHitRate.Add(9, 3500);
            buffHitRate.Add(10, 2500);
            buffHitRate.Add(11, 1500);
            buffHitRate.Add(12, 500);
        }

        public static void AddBuffHitRate(int key, int value)
        {
            // An existing key throws rather than being replaced.
            buffHitRate.Add(key, value);
        }

        /// <summary>
        /// 检测debuff是否有效
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="hitter"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public bool IsMissDebuff(XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, Formula.AttackSource source)
        {
            int openLv = 0;//暂时技能没开放等级
            // The skill's open level counts only from 20 up; anything below 20 is treated as 0.
            // The skill's own level is then added to give the effective skill level.
            openLv = attacker.mMirrorProp.GetSkillOpenLv(source);
            //20等级以下的技能强制设置开放等级unLv
            if (openLv < 20)
            {
                openLv = 0;
            }
            int skillLv = openLv + attacker.mMirrorProp.GetSkillLv(source);
            int hitLv = hitter.mUnit.level;
            // If the effective skill level is at or above the target's level, the debuff never
            // misses.
            if (skillLv >= hitLv)
            {
                return false;
            }

            // The gap is capped at 12, so every larger gap uses the key-12 threshold. A gap with
            // no table entry, such as when the table was never filled, never misses.
            int levelGap = hitLv - skillLv;
            if (levelGap > 12)
            {
                levelGap = 12;
            }

            if (buffHitRate.ContainsKey(levelGap))
            {
                int overHitRate = buffHitRate[levelGap];
                // A roll above the threshold means the debuff misses, and a miss tip is queued on
                // the hitter. Example: gap 3 with threshold 8500 misses on rolls 8501 to 9999,
                // about 15%; gap 12 with threshold 500 misses about 95% of the time.
                int roll = random.Next(0, 10000);
                if (roll > overHitRate)
                {
                    hitter.mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_MISS);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        public bool IsRateMissDebuff(XSangoVirtualUnit attacker, XSangoVirtualUnit hitter, Formula.AttackSource source, int missBuffRate)
        {
            // missBuffRate is in ten-thousandths, and isHit rolls 0 to 10000 inclusive. A rate of
            // 10000 or more always misses, while a rate of 0 still misses on a roll of 0 (1 chance
            // in 10001).
            if (isHit(missBuffRate, 10000))
            {
                hitter.mUnit.QueueXSGTipsEvent(XSGEvent.EVENT_TIPS_MISS);
                return true;
            }

            return false;
        }

        private bool isHit(int threshold, int max)
        {
            // Next(max + 1) yields 0 to max inclusive, one more outcome than the Next(0, 10000)
            // rolls used elsewhere in this class.
            int r = random.Next(max + 1);
            return r <= threshold;
        }
        #endregion
    }
}
