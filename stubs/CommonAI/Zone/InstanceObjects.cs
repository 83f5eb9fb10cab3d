// Stand-in for the closed engine's zone objects (CommonAI.Zone.Instance): the object base, spells,
// items and unit statistics.
using System;
using System.Collections.Generic;
using CommonLang;
using CommonAI.RTS;
using CommonAI.Zone.Instance.Formula;

namespace CommonAI.Zone.Instance
{
    /// <summary>
    /// Anything that lives in a zone. Its ID is given when it is made; it joins the zone through
    /// the zone's Add methods and is updated every tick until removed.
    /// </summary>
    public class InstanceZoneObject
    {
        private float mX;
        private float mY;

        public InstanceZoneObject(InstanceZone zone)
        {
            Parent = zone;
            ID = zone.GenObjectID();
            Templates = zone.Templates;
        }

        public int ID { get; private set; }
        /// <summary>
        /// The zone the object belongs to (set when made, null after removal).
        /// </summary>
        public InstanceZone Parent { get; private set; }
        public TemplateManager Templates { get; private set; }
        public byte Force { get; protected set; }
        public float X
        {
            get { return mX; }
        }
        public float Y
        {
            get { return mY; }
        }
        /// <summary>
        /// Facing in radians; 0 faces +X.
        /// </summary>
        public float Direction { get; set; }
        public float BodyBlockSize { get; protected set; }
        public virtual bool Moveable
        {
            get { return false; }
        }
        /// <summary>
        /// Whether other objects collide with this one.
        /// </summary>
        public virtual bool IntersectObj
        {
            get { return true; }
        }
        /// <summary>
        /// Whether the zone tells clients about this object.
        /// </summary>
        public virtual bool ClientVisible
        {
            get { return true; }
        }
        public bool IsPaused { get; private set; }
        /// <summary>
        /// True from the tick the object is removed in.
        /// </summary>
        public bool IsRemoving { get; internal set; }
        public bool IsInZone { get; private set; }

        public void setPos(float x, float y, bool syncClient)
        {
            mX = x;
            mY = y;
        }

        /// <summary>
        /// A paused object keeps still: it skips its engine update until unpaused.
        /// </summary>
        public virtual void Pause(bool pause)
        {
            IsPaused = pause;
        }

        internal void doAdded(InstanceZone zone)
        {
            IsInZone = true;
            onAdded();
        }

        internal virtual void doActivated()
        {
        }

        internal virtual void doUpdate()
        {
            onUpdate();
        }

        internal void doRemoved()
        {
            IsInZone = false;
            onRemoved();
            Parent = null;
        }

        internal virtual ObjectEvent makeAddEvent()
        {
            return null;
        }

        private List<ObjectEvent> mPendingEvents;

        internal void addPendingEvent(ObjectEvent e)
        {
            if (mPendingEvents == null)
            {
                mPendingEvents = new List<ObjectEvent>();
            }
            mPendingEvents.Add(e);
        }

        internal List<ObjectEvent> takePendingEvents()
        {
            List<ObjectEvent> ret = mPendingEvents != null ? mPendingEvents : new List<ObjectEvent>();
            mPendingEvents = null;
            return ret;
        }

        protected virtual void onAdded()
        {
        }

        protected virtual void onUpdate()
        {
        }

        protected virtual void onRemoved()
        {
        }
    }

    /// <summary>
    /// What a unit did and took in a battle. Damage and healing are in hit points.
    /// </summary>
    public class UnitStatistic
    {
        /// <summary>Damage this unit took.</summary>
        public long SelfDamage { get; set; }
        /// <summary>Damage this unit dealt.</summary>
        public long MonsterDamage { get; set; }
        /// <summary>Healing this unit gave.</summary>
        public long SelfHealingPerSecond { get; set; }
        /// <summary>Healing this unit received.</summary>
        public long MonsterHealingPerSecond { get; set; }
        public int KillUnitCount { get; set; }

        /// <summary>
        /// Adds a summon's figures to its summoner's.
        /// </summary>
        public void AddSummonStatistic(UnitStatistic summon)
        {
            SelfDamage += summon.SelfDamage;
            MonsterDamage += summon.MonsterDamage;
            SelfHealingPerSecond += summon.SelfHealingPerSecond;
            MonsterHealingPerSecond += summon.MonsterHealingPerSecond;
            KillUnitCount += summon.KillUnitCount;
        }
    }

    /// <summary>
    /// A spell in flight (see SpellTemplate.MotionType). Its hits go through the zone's
    /// IsAttackable and the unit hit path, as attacks of its launcher.
    /// </summary>
    public class InstanceSpell : InstanceZoneObject
    {
        private int mPassTimeMS;
        private readonly List<int> mHitted = new List<int>();

        public InstanceSpell(InstanceZone zone, SpellTemplate data, LaunchSpell launch, InstanceUnit launcher, InstanceZoneObject sender, int chainLevel)
            : base(zone)
        {
            Info = data;
            Launch = launch;
            Launcher = launcher;
            Sender = sender;
            SenderID = sender != null ? sender.ID : 0;
            ChainLevel = chainLevel;
            Force = launcher != null ? launcher.Force : (byte)0;
            BodyBlockSize = data.BodySize;
        }

        public SpellTemplate Info { get; private set; }
        public LaunchSpell Launch { get; private set; }
        public InstanceUnit Launcher { get; private set; }
        public InstanceZoneObject Sender { get; private set; }
        public int SenderID { get; private set; }
        public int ChainLevel { get; private set; }
        public InstanceUnit Target { get; private set; }
        public Vector2 TargetPos { get; private set; }

        public override bool IntersectObj
        {
            get { return false; }
        }

        internal void SetTarget(InstanceUnit target, Vector2 targetPos)
        {
            Target = target;
            TargetPos = targetPos;
        }

        internal override ObjectEvent makeAddEvent()
        {
            AddSpellEvent evt = new AddSpellEvent();
            evt.TemplateID = Info.TemplateID;
            evt.LauncherID = Launcher != null ? Launcher.ID : 0;
            evt.TargetID = Target != null ? Target.ID : 0;
            evt.X = X;
            evt.Y = Y;
            evt.Direction = Direction;
            return evt;
        }

        protected override void onUpdate()
        {
            if (IsPaused)
            {
                return;
            }
            int interval = Parent.UpdateIntervalMS;
            mPassTimeMS += interval;
            switch (Info.MType)
            {
                case SpellTemplate.MotionType.MISSILE:
                    updateMissile(interval);
                    break;
                case SpellTemplate.MotionType.TRAIL:
                    updateTrail(interval);
                    break;
                default:
                    hitAround();
                    break;
            }
            if (!IsRemoving && mPassTimeMS >= Info.LifeTimeMS)
            {
                Parent.RemoveObject(this);
            }
        }

        private bool moveTo(float x, float y, int intervalMS)
        {
            float step = CommonAI.Zone.Helper.MoveHelper.GetDistance(intervalMS, Info.MSpeedSEC);
            float dist = MathVector.getDistance(X, Y, x, y);
            Direction = MathVector.getDegree(x - X, y - Y);
            if (dist <= step)
            {
                setPos(x, y, false);
                return true;
            }
            setPos(X + (float)Math.Cos(Direction) * step, Y + (float)Math.Sin(Direction) * step, false);
            return false;
        }

        private void updateMissile(int intervalMS)
        {
            if (Target == null || !Target.IsActive)
            {
                if (Target == null && TargetPos != null)
                {
                    updateTrail(intervalMS);
                    return;
                }
                Parent.RemoveObject(this);
                return;
            }
            moveTo(Target.X, Target.Y, intervalMS);
            if (CMath.getDistance(X, Y, Target.X, Target.Y) <= BodyBlockSize + Target.BodyBlockSize)
            {
                tryHit(Target);
                Parent.RemoveObject(this);
            }
        }

        private void updateTrail(int intervalMS)
        {
            bool arrived = TargetPos == null || moveTo(TargetPos.X, TargetPos.Y, intervalMS);
            foreach (InstanceZoneObject obj in Parent.getNearObjects(X, Y, BodyBlockSize))
            {
                InstanceUnit u = obj as InstanceUnit;
                if (u != null && tryHit(u))
                {
                    Parent.RemoveObject(this);
                    return;
                }
            }
            if (arrived)
            {
                Parent.RemoveObject(this);
            }
        }

        private void hitAround()
        {
            foreach (InstanceZoneObject obj in Parent.getNearObjects(X, Y, BodyBlockSize))
            {
                InstanceUnit u = obj as InstanceUnit;
                if (u != null)
                {
                    tryHit(u);
                }
            }
        }

        /// <summary>
        /// Hits u once if it is a valid target of the spell.
        /// </summary>
        private bool tryHit(InstanceUnit u)
        {
            if (mHitted.Contains(u.ID) || Launcher == null || !Parent.IsAttackable(Launcher, u, Info.ExpectTarget))
            {
                return false;
            }
            mHitted.Add(u.ID);
            AttackSource source = new AttackSource();
            source.FromSpell = Info;
            source.Attack = Info.HitAttack;
            u.doHitAttack(Launcher, source);
            return true;
        }
    }

    /// <summary>
    /// An item lying in the zone.
    /// </summary>
    public class InstanceItem : InstanceZoneObject
    {
        private int mPassTimeMS;

        public InstanceItem(InstanceZone zone, ItemTemplate item, string name, byte force, InstanceUnit creater)
            : base(zone)
        {
            Info = item;
            Name = name;
            Force = force;
            Creater = creater;
            BodyBlockSize = item.BodySize;
        }

        public ItemTemplate Info { get; private set; }
        public string Name { get; private set; }
        public InstanceUnit Creater { get; private set; }

        public override bool IntersectObj
        {
            get { return false; }
        }

        internal override ObjectEvent makeAddEvent()
        {
            AddItemEvent evt = new AddItemEvent();
            evt.TemplateID = Info.TemplateID;
            evt.Name = Name;
            evt.Force = Force;
            evt.X = X;
            evt.Y = Y;
            return evt;
        }

        /// <summary>
        /// The engine counts the item's lifetime, then the item updates itself.
        /// </summary>
        internal override void doUpdate()
        {
            if (!IsPaused && Info.LifeTimeMS > 0)
            {
                mPassTimeMS += Parent.UpdateIntervalMS;
                if (mPassTimeMS >= Info.LifeTimeMS)
                {
                    Parent.RemoveObject(this);
                }
            }
            onUpdate();
        }
    }
}
