/*
 * Extends the base hate table with two side lists, one for units of the owner's force and one for
 * other forces, and answers target queries from them. Each query first passes its side through
 * CalNOCONTROLBuffEffect, which swaps sides while the owner has the NOCONTROL buff. It then sorts
 * a candidate list with mSortHelper set to one comparison type and takes the head, the tail, an
 * indexed entry or a random one. FreshHateList drops inactive units from every list.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance.Formula;
using CommonAI.RTS;
using CommonAI.Zone.Instance;
using XSangoCommon.Lua;
using XSangoCommon.Plugin;


namespace XSangoCommon.Zone
{
    public class XSangoHateSystem : HateSystem
    {
        /// <summary>
        /// Units on the owner's side; kept apart from the base hate table, which only receives
        /// enemies.
        /// </summary>
        private List<XSangoUnit> allianceUnitList = new List<XSangoUnit>();
        /// <summary>
        /// Mirrors the enemy entries in the base unitList/unitMap; AddEnemyUnit, RemoveEnemyUnit
        /// and FreshHateList update both sides together.
        /// </summary>
        private List<XSangoUnit> enemyUnitList = new List<XSangoUnit>();

        public InstanceUnit targetInsUnit;
        private bool isRealTimeFresh = false;

        /// <summary>
        /// Created only for XSangoUnit owners and reused by every sorted query; SetSortType changes
        /// its order right before each sort.
        /// </summary>
        XSGHateSystemHelper mSortHelper = null;

        /// <summary>
        /// True only when the owner is an XSangoPlayerUnit; such an owner is never appended to the
        /// friendly candidate copies.
        /// </summary>
        bool mIsMaster = false;
         

        public XSangoHateSystem(InstanceUnit u)
            : base(u)
        {
            XSangoUnit xu = u as XSangoUnit;
            if (xu != null)
            {
                if (xu is XSangoPlayerUnit)
                {
                    mIsMaster = true;
                }
                mSortHelper = new XSGHateSystemHelper(xu);
            }
        }
        /// <summary>
        /// Inverts the requested side while the owner has NOCONTROL, so GetClosestUnit(true) then
        /// searches the alliance list.
        /// </summary>
        private bool CalNOCONTROLBuffEffect(bool isEnemy)
        {
            if (hasNOCONTROLBuff())
            {
                isEnemy = !isEnemy;
            }
            return isEnemy;
        }
        private bool hasNOCONTROLBuff()
        {
            return mSortHelper.GetOwner().GetVirtual().hasNOCONTROLBuff;
        }
        #region override
        /// <summary>
        /// Clears the current target when the removed entry is that unit, matched by ID; a null
        /// entry or no current target does nothing.
        /// </summary>
        protected override void onTargetRemoved(HateInfo target)
        {
            if (target == null || targetInsUnit == null) return;

            if (target.Unit.ID == targetInsUnit.ID)
            {
                targetInsUnit = null;
            }
        }

        /// <summary>
        /// Each hit adds the HP it removed to the attacker's HateValue, so hate grows with total
        /// damage dealt.
        /// </summary>
        protected override void onOwnerHitted(HateInfo attacker, AttackSource attack, int reduceHP)
        {
            attacker.HateValue += reduceHP;
        }

        /// <summary>
        /// Picks the closest unit on the enemy side, after the NOCONTROL swap, or null if that list
        /// is empty. It also clears isRealTimeFresh and remembers the pick for GetLastClosestUnit.
        /// </summary>
        public override InstanceUnit GetHated()
        {
            targetInsUnit = selectTarget();
            isRealTimeFresh = false;
            mLastClosestTarget = targetInsUnit;
            return targetInsUnit;
        }

        /// <summary>
        /// Removes inactive enemies from the base table and the enemy list, firing onTargetRemoved
        /// for each one, then prunes inactive allies.
        /// </summary>
        public void FreshHateList()
        {
            XSangoUnit unit = null;
            for (int i = 0; i < unitList.Count; i++)
            {
                HateInfo pInfo = unitList[i];

                if (!pInfo.Unit.IsActive)
                {
                    unitList.RemoveAt(i);
                    unitMap.Remove(pInfo.Unit.ID);
                    unit = pInfo.Unit as XSangoUnit;
                    if (unit != null)
                    {
                        enemyUnitList.Remove(unit);
                    }
                    onTargetRemoved(pInfo);

                    // Stepping back re-checks the entry that shifted into slot i. Removing index 1
                    // of [A,B,C] moves C to index 1, which is visited next.
                    i--;
                }
            }
            for (int j = 0; j < allianceUnitList.Count; j++)
            {
                unit = allianceUnitList[j];

                if (!unit.IsActive)
                {
                    // Same back-step as above, so the unit shifted into slot j is not skipped.
                    allianceUnitList.Remove(unit);
                    j--;
                }
            }
        }

        private InstanceUnit selectTarget()
        {
            return GetClosestUnit(true);
        }

        /// <summary>
        /// Orders entries by ascending distance to the owner. With x at distance 3 and y at
        /// distance 5, 3 − 5 &lt; 0 gives −1 and x sorts first; equal distances give 0.
        /// </summary>
        public override int Compare(HateInfo x, HateInfo y)
        {
            float xdis = MathVector.getDistance(x.Unit.X, x.Unit.Y, Owner.X, Owner.Y);
            float ydis = MathVector.getDistance(y.Unit.X, y.Unit.Y, Owner.X, Owner.Y);

            float result = xdis - ydis;

            if (result < 0) 
                return -1;
            else if (result > 0) 
                return 1;
            return 0;
        }
        #endregion 

        public void InitFirstTarget()
        {
            targetInsUnit = GetHated();
        }

        public void setRealTimeFresh(bool isRealTimeFresh)
        {
            this.isRealTimeFresh = isRealTimeFresh;
        }


        public void AddAllianceUnit(XSangoUnit unit)
        {
            allianceUnitList.Add(unit);
        }

        public bool AllianceListContainUnit(XSangoUnit unit)
        {
            return allianceUnitList.Contains(unit);
        }

        public void RemoveAllianceUnit(XSangoUnit unit)
        {
            if (allianceUnitList.Contains(unit))
            {
                allianceUnitList.Remove(unit);
            }
        }

        /// <summary>
        /// Adds to both the enemy list and the base table via Add, with no duplicate check of its
        /// own; XSangoPlayerUnit checks EnemyListContainUnit first.
        /// </summary>
        public void AddEnemyUnit(XSangoUnit unit)
        {
            enemyUnitList.Add(unit);
            Add(unit);
        }

        public bool EnemyListContainUnit(XSangoUnit unit)
        {
            return enemyUnitList.Contains(unit);
        }

        /// <summary>
        /// Base-table removal and onTargetRemoved happen only for a unit found in both the enemy
        /// list and unitMap.
        /// </summary>
        public void RemoveEnemyUnit(XSangoUnit unit)
        {
            if (enemyUnitList.Contains(unit))
            {
                enemyUnitList.Remove(unit);
                HateInfo info;
                if (unitMap.TryGetValue(unit.ID, out info))
                {
                    unitList.Remove(info);
                    unitMap.Remove(unit.ID);
                    onTargetRemoved(info);
                }
            }
        }

        /// <summary>
        /// Both getters return the internal lists themselves, so callers see later in-place sorts,
        /// and their changes alter this system's state.
        /// </summary>
        public List<XSangoUnit> GetAllianceUnitList()
        {
            return allianceUnitList;
        }
        public List<XSangoUnit> GetEnemyUnitList()
        {
            return enemyUnitList;
        }

        /// <summary>
        /// The enemy side sorts the stored enemy list in place by eWeakest and returns its head.
        /// The friendly side sorts a copy of the alliance list, with the owner appended unless it
        /// has NOCONTROL or is a player unit, so the stored alliance order is untouched.
        /// </summary>
        public XSangoUnit GetWeakestUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eWeakest);

                enemyUnitList.Sort(mSortHelper);
                if (enemyUnitList.Count > 0)
                {
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("选择最虚弱单位： " + enemyUnitList[0].GetVirtual().mInfo.Name);
                    }
                    return enemyUnitList[0];
                }

            }
            else
            {
                XSangoUnit owner = this.Owner as XSangoUnit;
                List<XSangoUnit> aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eWeakest);
                aimList.Sort(mSortHelper);

                if (aimList.Count > 0)
                {
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("选择最虚弱单位： " + aimList[0].GetVirtual().mInfo.Name);
                    }
                    return aimList[0];
                }

            }
            return null;
        }

        /// <summary>
        /// Unlike the other friendly queries, both branches sort the stored list in place, and the
        /// friendly branch never includes the owner.
        /// </summary>
        public XSangoUnit GetFarestUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eFarest);
                enemyUnitList.Sort(mSortHelper);
                if (enemyUnitList.Count > 0)
                {
                    return enemyUnitList[0] ;
                }
            }
            else
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eFarest);
                allianceUnitList.Sort(mSortHelper);
                if (allianceUnitList.Count > 0)
                {
                    return allianceUnitList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Same shape as GetFarestUnit with the eClosest order; GetHated uses it with isEnemy true.
        /// </summary>
        public XSangoUnit GetClosestUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eClosest);
                enemyUnitList.Sort(mSortHelper);
                if (enemyUnitList.Count > 0)
                {
                    return enemyUnitList[0];
                }
            }
            else
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eClosest);
                allianceUnitList.Sort(mSortHelper);
                if (allianceUnitList.Count > 0)
                {
                    return allianceUnitList[0];
                }
            }
            return null;
        }
        /// <summary>
        /// No sorting: draws an index from Owner.RandomN bounded by the list count, so the pick
        /// follows the unit's random stream.
        /// </summary>
        public XSangoUnit GetRandomUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            if (isEnemy)
            {
                if (enemyUnitList.Count > 0)
                {
                    int n = Owner.RandomN.Next(0, enemyUnitList.Count);
                    return enemyUnitList[n];
                }
            }
            else
            {
                XSangoUnit owner = this.Owner as XSangoUnit;
                List<XSangoUnit> aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                if (aimList.Count > 0)
                {
                    int n = Owner.RandomN.Next(0, aimList.Count);
                    return aimList[n];
                }
            }
            return null;
        }

        /// <summary>
        /// Sorts by eMP and returns the first unit whose current_mp differs from max_mp, or the
        /// head if every candidate is full. Sorted [A 100/100, B 30/100] gives B; [A 100/100] gives
        /// A; an empty list gives null.
        /// </summary>
        public XSangoUnit GetMP1STUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            List<XSangoUnit> aimList = null;
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMP);
                aimList = enemyUnitList;
                aimList.Sort(mSortHelper);
            }
            else
            {
                XSangoUnit owner = this.Owner as XSangoUnit;
                aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMP);
                aimList.Sort(mSortHelper);
            }
            XSangoUnit unit = null;
            for (int i = 0; i < aimList.Count;++i )
            {
                unit = aimList[i];
                if (unit.current_mp == unit.max_mp)
                {
                    continue;
                }
                else
                {
                    return unit;
                }
            }
            if (aimList.Count > 0)
            {
                return aimList[0];
            }
            return null;
        }

        /// <summary>
        /// Same candidates and eMP order as GetMP1STUnit, but returns the tail without checking
        /// mana.
        /// </summary>
        public XSangoUnit GetMPLastUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            List<XSangoUnit> aimList = null;
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMP);
                aimList = enemyUnitList;
                aimList.Sort(mSortHelper);
            }
            else
            {
                XSangoUnit owner = this.Owner as XSangoUnit;
                aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMP);
                aimList.Sort(mSortHelper);
            }
            if (aimList.Count > 0)
            {
                return aimList[aimList.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Head of the candidates under the eMAGIC order.
        /// </summary>
        public XSangoUnit GetMagic1STUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            List<XSangoUnit> aimList = null;
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMAGIC);
                aimList = enemyUnitList;
                aimList.Sort(mSortHelper);
            }
            else
            {
                XSangoUnit owner = this.Owner as XSangoUnit;
                aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMAGIC);
                aimList.Sort(mSortHelper);
            }
            if (aimList.Count > 0)
            {
                return aimList[0];
            }
            return null;
        }

        /// <summary>
        /// Head of the candidates under the eCombatValue order; the enemy branch reorders the
        /// stored list.
        /// </summary>
        public XSangoUnit GetCombatValue1STUnit(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            List<XSangoUnit> aimList = null;
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eCombatValue);
                aimList = enemyUnitList;
                aimList.Sort(mSortHelper);
                if (enemyUnitList.Count > 0)
                {
                    return enemyUnitList[0];
                }
            }
            else
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eCombatValue);
                XSangoUnit owner = this.Owner as XSangoUnit;
                aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                aimList.Sort(mSortHelper);
                if (aimList.Count > 0)
                {
                    return aimList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Sorts by eClosest and returns the entry at index. An index at or past the count falls
        /// back to the head, so with three enemies index 5 gives the closest.
        /// </summary>
        public XSangoUnit GetAppointIndexUnit(bool isEnemy, int index)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eClosest);
                enemyUnitList.Sort(mSortHelper);
                if (enemyUnitList.Count > 0)
                {
                    int i = 0;
                    if(index < enemyUnitList.Count)
                    {
                        i = index;
                    }
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("选择指定顺位单位： " + enemyUnitList[i].GetVirtual().mInfo.Name);
                    }
                    return enemyUnitList[i];
                }

            }
            else
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eClosest);
                allianceUnitList.Sort(mSortHelper);
                if (allianceUnitList.Count > 0)
                {
                    int i = 0;
                    if(index < allianceUnitList.Count)
                    {
                        i = index;
                    }
                    if (XSGLogger.LogEnable)
                    {
                        XSGLogger.GetInstance().Log("选择指定顺位单位： " + allianceUnitList[i].GetVirtual().mInfo.Name);
                    }
                    return allianceUnitList[i];
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns the whole candidate list under the ePOWER order, never null. For enemies this is
        /// the stored list itself; for allies it is a fresh copy.
        /// </summary>
        public List<XSangoUnit> GetPowerUnitList(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            List<XSangoUnit> aimList = null;
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.ePOWER);
                aimList = enemyUnitList;
                aimList.Sort(mSortHelper);
                return aimList;
            }
            else
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.ePOWER);
                XSangoUnit owner = this.Owner as XSangoUnit;
                aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                aimList.Sort(mSortHelper);
                return aimList;
            }
        }

        /// <summary>
        /// Same as GetPowerUnitList, using the eMAGIC order.
        /// </summary>
        public List<XSangoUnit> GetMagicUnitList(bool isEnemy)
        {
            isEnemy = CalNOCONTROLBuffEffect(isEnemy);
            List<XSangoUnit> aimList = null;
            if (isEnemy)
            {
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMAGIC);
                aimList = enemyUnitList;
                aimList.Sort(mSortHelper);
            }
            else
            {
                XSangoUnit owner = this.Owner as XSangoUnit;
                aimList = new List<XSangoUnit>(allianceUnitList);
                if (!hasNOCONTROLBuff() && !mIsMaster)
                {
                    aimList.Add(owner);
                }
                mSortHelper.SetSortType(XSGHateSystemHelper.CompareType.eMAGIC);
                aimList.Sort(mSortHelper);
            }
            return aimList;
        }


        /// <summary>
        /// Written only by GetHated; reading it does not trigger a new selection.
        /// </summary>
        InstanceUnit mLastClosestTarget = null;
        public InstanceUnit GetLastClosestUnit()
        {
            return mLastClosestTarget;
        }
    }
}
