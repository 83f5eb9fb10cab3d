// Stand-in for the closed engine's CommonAI.Zone.Helper: hate lists, move results and the move
// AI, timers, and view triggers.
using System;
using System.Collections.Generic;
using CommonLang;
using CommonAI.RTS;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

namespace CommonAI.Zone.Helper
{
    public class HateInfo
    {
        public InstanceUnit Unit { get; private set; }
        public int HateValue { get; set; }

        public HateInfo(InstanceUnit unit)
        {
            Unit = unit;
        }
    }

    /// <summary>
    /// The units a unit hates. Building one makes it its owner's hate system. The list keeps the
    /// order units were added in: hits only raise the hate of units already in it, and the list
    /// is never sorted or pruned here.
    /// </summary>
    public class HateSystem : IComparer<HateInfo>
    {
        protected List<HateInfo> unitList = new List<HateInfo>();
        protected Dictionary<int, HateInfo> unitMap = new Dictionary<int, HateInfo>();

        public InstanceUnit Owner { get; private set; }

        public HateSystem(InstanceUnit owner)
        {
            Owner = owner;
            owner.Hate = this;
        }

        public void Add(InstanceUnit unit)
        {
            if (unit == null || unitMap.ContainsKey(unit.ID))
            {
                return;
            }
            HateInfo info = new HateInfo(unit);
            unitList.Add(info);
            unitMap.Add(unit.ID, info);
        }

        /// <summary>
        /// The owner was hit by attacker for reduceHP.
        /// </summary>
        internal void OwnerHitted(InstanceUnit attacker, AttackSource source, int reduceHP)
        {
            HateInfo info;
            if (attacker != null && unitMap.TryGetValue(attacker.ID, out info))
            {
                onOwnerHitted(info, source, reduceHP);
            }
        }

        /// <summary>
        /// Higher hate first.
        /// </summary>
        public virtual int Compare(HateInfo x, HateInfo y)
        {
            return y.HateValue - x.HateValue;
        }

        /// <summary>
        /// The active unit that comes first by Compare, or null.
        /// </summary>
        public virtual InstanceUnit GetHated()
        {
            HateInfo best = null;
            foreach (HateInfo info in unitList)
            {
                if (!info.Unit.IsActive)
                {
                    continue;
                }
                if (best == null || Compare(info, best) < 0)
                {
                    best = info;
                }
            }
            return best == null ? null : best.Unit;
        }

        protected virtual void onOwnerHitted(HateInfo attacker, AttackSource attack, int reduceHP)
        {
            attacker.HateValue += reduceHP;
        }

        protected virtual void onTargetRemoved(HateInfo target)
        {
        }
    }

    /// <summary>
    /// The outcome of one move step: result holds the RESULT_ bits, obj the object in the way.
    /// </summary>
    public struct MoveBlockResult
    {
        /// <summary>The mover reached its destination.</summary>
        public const int RESULT_ARRIVED = 1;
        /// <summary>An object stopped the move.</summary>
        public const int RESULT_BLOCK_OBJ = 2;
        /// <summary>The map stopped the move.</summary>
        public const int RESULT_BLOCK_MAP = 16;

        public int result;
        public InstanceZoneObject obj;
    }

    public static class MoveHelper
    {
        /// <summary>
        /// How far speedSEC (units per second) goes in intervalMS.
        /// </summary>
        public static float GetDistance(int intervalMS, float speedSEC)
        {
            return speedSEC * intervalMS / 1000f;
        }
    }

    /// <summary>
    /// Walks a unit toward TargetX/TargetY at its own speed, along the zone's path when the
    /// straight way is blocked by the map.
    /// </summary>
    public class MoveAI
    {
        private readonly InstanceUnit mUnit;
        private CommonAI.RTS.Manhattan.AstarManhattan.MWayPoint mPath;

        public MoveAI(InstanceUnit unit)
        {
            mUnit = unit;
        }

        public float TargetX { get; set; }
        public float TargetY { get; set; }

        public MoveBlockResult Update()
        {
            InstanceZone zone = mUnit.Parent;
            MoveBlockResult ret;
            if (mPath != null)
            {
                mUnit.faceTo(mPath.X, mPath.Y);
                ret = mUnit.moveBlockTo(mPath.X, mPath.Y, mUnit.MoveSpeedSEC, zone.UpdateIntervalMS);
                if ((ret.result & MoveBlockResult.RESULT_ARRIVED) != 0)
                {
                    mPath = mPath.Next;
                    ret.result &= ~MoveBlockResult.RESULT_ARRIVED;
                }
                return ret;
            }
            mUnit.faceTo(TargetX, TargetY);
            ret = mUnit.moveBlockTo(TargetX, TargetY, mUnit.MoveSpeedSEC, zone.UpdateIntervalMS);
            if ((ret.result & MoveBlockResult.RESULT_BLOCK_MAP) != 0)
            {
                mPath = zone.findPath(mUnit.X, mUnit.Y, TargetX, TargetY);
            }
            return ret;
        }
    }

    /// <summary>
    /// Counts time up to a length; Update returns true from the moment the length is reached
    /// until Reset.
    /// </summary>
    public class TimeExpire<T>
    {
        private long mExpire;
        private long mPass;

        public TimeExpire(T expire)
        {
            mExpire = Convert.ToInt64(expire);
        }

        public bool Update(int intervalMS)
        {
            mPass += intervalMS;
            return mPass >= mExpire;
        }

        public void Reset()
        {
            mPass = 0;
        }
    }

    /// <summary>
    /// Repeats an interval; Update returns true once each time it comes round.
    /// </summary>
    public class TimeInterval<T>
    {
        private long mInterval;
        private long mPass;

        public TimeInterval(T interval)
        {
            mInterval = Convert.ToInt64(interval);
        }

        public bool Update(int intervalMS)
        {
            mPass += intervalMS;
            if (mPass >= mInterval)
            {
                mPass = mInterval > 0 ? mPass % mInterval : 0;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            mPass = 0;
        }

        /// <summary>
        /// Sets a new interval and keeps the time already counted.
        /// </summary>
        public TimeInterval<T> ChangeTiming(T interval)
        {
            mInterval = Convert.ToInt64(interval);
            return this;
        }
    }

    /// <summary>
    /// Watches which zone objects are in view and tells its listener as they come and go.
    /// </summary>
    public abstract class ViewTrigger
    {
        public interface ViewTriggerListener
        {
            /// <summary>Whether obj is watched at all.</summary>
            bool select(ViewTrigger src, InstanceZoneObject obj);
            void onObjectEnterView(ViewTrigger src, InstanceZoneObject obj);
            void onObjectLeaveView(ViewTrigger src, InstanceZoneObject obj);
        }

        private ViewTriggerListener mListener;
        private readonly List<InstanceZoneObject> mInView = new List<InstanceZoneObject>();

        protected ViewTrigger(InstanceZone zone)
        {
            Zone = zone;
            Enable = true;
        }

        public InstanceZone Zone { get; private set; }
        public bool Enable { get; set; }

        public void setListener(ViewTriggerListener listener)
        {
            mListener = listener;
        }

        /// <summary>
        /// Whether obj is inside the view looking from (x, y).
        /// </summary>
        protected abstract bool isInView(InstanceZoneObject obj, float x, float y);

        /// <summary>
        /// Looks from (x, y): objects now in view and selected enter, objects that were in view
        /// and no longer are (or left the zone) leave.
        /// </summary>
        public void onLookUpdate(InstanceZone zone, float x, float y)
        {
            if (!Enable || mListener == null || zone == null)
            {
                return;
            }
            List<InstanceZoneObject> now = new List<InstanceZoneObject>();
            foreach (InstanceZoneObject obj in zone.allObjs())
            {
                if (isInView(obj, x, y) && mListener.select(this, obj))
                {
                    now.Add(obj);
                }
            }
            for (int i = mInView.Count - 1; i >= 0; i--)
            {
                InstanceZoneObject obj = mInView[i];
                if (!now.Contains(obj))
                {
                    mInView.RemoveAt(i);
                    mListener.onObjectLeaveView(this, obj);
                }
            }
            foreach (InstanceZoneObject obj in now)
            {
                if (!mInView.Contains(obj))
                {
                    mInView.Add(obj);
                    mListener.onObjectEnterView(this, obj);
                }
            }
        }
    }

    /// <summary>
    /// A round view of a fixed radius round the looking point.
    /// </summary>
    public class ViewTriggerRoundCenter : ViewTrigger
    {
        public float Range { get; set; }

        public ViewTriggerRoundCenter(InstanceZone zone, float range)
            : base(zone)
        {
            Range = range;
        }

        protected override bool isInView(InstanceZoneObject obj, float x, float y)
        {
            return CMath.includeRoundPoint(x, y, Range + obj.BodyBlockSize, obj.X, obj.Y);
        }
    }
}
