/*
 * Describes one scripted skill request. It covers which formula kind and interception point it
 * uses, how often and with what delays spells are cast, which templates and targets are involved,
 * and the launch geometry and summon settings. AddTargetID keeps targetIDList and targetPosList in
 * step, one ID and one position per target, so index i in both lists refers to the same unit.
 * Dispose marks the request as launched and clears and nulls both target lists, so AddTargetID
 * must not be called after it.
 */
using System;
using System.Collections.Generic;

using XSangoCommon.Zone;
using CommonAI.RTS;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

namespace XSangoCommon.Plugin
{
    /// <summary>
    /// 一个脚本技能需求的描述
    /// </summary>
    public class XSGLuaSkillData : IDisposable
    {
        #region 内存成员

        #region 枚举
        /// <summary>
        /// 释放技能时使用公式的类型
        /// </summary>
        public enum CompmentType
        {
            eSkill,//释放技能
            eSpell,//召唤法术
            eBuff,//施放BUFF
        }

        public enum InterceptType
        {
            eNone,
            eTryLaunchSkill, //拦截脚本启动技能,
            eTryLaunchSpell,//尝试开始攻击之前做的拦截
            eTrySummonUnit,//尝试召唤单位时做的拦截
        }

        public enum AttackMode
        {
            MultipleSpellQueue = 0,     //依次按照时间顺序投放多个技能，时序上有效
            MultipleSpeelSameTime = 1,
        }
        #endregion
        #region 公共成员
        public bool hasLaunch = false;                      //已经释放过了，无需重复
        public int templateID = 0;							//脚本技能id
        public CompmentType useCompmentType = CompmentType.eSkill;//释放技能时使用哪种公式,默认使用技能
        public InterceptType interceptType = InterceptType.eTryLaunchSkill;//拦截技能类型
        public AttackMode attckMode = AttackMode.MultipleSpellQueue;//攻击模式，默认依次释放
        public List<int> templateIDList = new List<int>();
        public List<int> targetIDList = new List<int>();	//目标id列表
        public List<Vector2> targetPosList = new List<Vector2>();           //释放技能时的目标所在位置集合
        public int firstDelayTime = 0;						//第一次投掷延迟时间
        public int delayTime = 0;							//后续投掷延迟时间
        public int attackTimes = 0;							//技能投掷次数
        /// <summary>
        /// This class never fills this list; it starts null, unlike the ID and position lists.
        /// </summary>
        public List<XSangoUnit> targetList = null;          //实际目标列表
        public bool FromBodyLaunch = true;                  //是否从自身释放
        public float LaunchSpellHeight = 0.0f;              //发射点高度
        public float LaunchSpellRadius = 0.0f;              //发射半径高度    
        public int PType = 0;                               //现在没有使用，
        public float Angle = 0;                             //表示整个锥体网格的夹角:0或-1时表示不区分方向，否则表示始终是正的。
        public float StartAngle = 0.0f;						//开始的偏移角度
        public UnitInfo targetInfo = null;                  //目标模板信息
        public int maxCount = 1;                            //召唤单位最大个数
        public int summonUnitID = 0;                        //召唤单位id
        public bool isTogetherDead = false;                 //是否一起死亡
        #endregion

        #endregion

        #region 公共方法
        /// <summary>
        /// 添加目标ID
        /// </summary>
        /// <param name="target"></param>
        public void AddTargetID(XSangoUnit target)
        {
            // A null target is skipped silently, so neither list grows.
            if (target == null)
                return;

            targetIDList.Add(target.ID);
            // The position is read from the target's X and Y at this moment; later movement of the
            // target does not change it.
            Vector2 newPosition = new Vector2();
            newPosition.x = target.X;
            newPosition.y = target.Y;

            //记录目标的位置
            targetPosList.Add(newPosition);
        }

        public void AddTemplateID(int id)
        {
            templateIDList.Add(id);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // hasLaunch is set even when the lists are already null, so repeated Dispose calls do
            // no harm. templateIDList and targetList are left untouched.
            hasLaunch = true;
            if (targetIDList != null)
            {
                targetIDList.Clear();
                targetIDList = null;
            }

            if (targetPosList != null)
            {
                targetPosList.Clear();
                targetPosList = null;
            }
        }
        #endregion
    }
}
