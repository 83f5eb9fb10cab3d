// Stand-in for the closed engine's zone (CommonAI.Zone.Instance.InstanceZone): the object set, the
// update loop, the event queue to the listener, pushed actions, timed tasks, and the geometry
// queries of an open map.
using System;
using System.Collections.Generic;
using CommonLang;
using CommonAI.RTS;
using CommonAI.RTS.Manhattan;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance.Formula;

namespace CommonAI.Zone.Instance
{
    /// <summary>
    /// One battle space. Update(intervalMS) runs a tick: events queued since the last tick go to
    /// the listener, then pushed actions, timed tasks, every object's update, removals, and the
    /// events queued meanwhile go to the listener, always in the order queued.
    /// </summary>
    public class InstanceZone
    {
        public delegate void UnitDeadHandler(InstanceZone zone, InstanceUnit obj, InstanceUnit attacker);

        /// <summary>
        /// Raised after a unit died.
        /// </summary>
        public event UnitDeadHandler OnUnitDead;

        private readonly InstanceZoneListener mListener;
        private readonly List<InstanceZoneObject> mObjects = new List<InstanceZoneObject>();
        private readonly Dictionary<int, InstanceZoneObject> mObjectMap = new Dictionary<int, InstanceZoneObject>();
        private readonly List<InstanceZoneObject> mRemoveList = new List<InstanceZoneObject>();
        private readonly Queue<Event> mEvents = new Queue<Event>();
        private readonly Queue<Action> mActions = new Queue<Action>();
        private readonly TimeTaskQueue mTimeTasks = new TimeTaskQueue();
        private int mNextObjectID = 0;

        public InstanceZone(TemplateManager templates, InstanceZoneListener listener)
        {
            Templates = templates;
            mListener = listener;
            RandomN = new Random(0);
            UpdateIntervalMS = 33;
        }

        public TemplateManager Templates { get; private set; }
        /// <summary>
        /// The interval of the tick being run (the last one between ticks).
        /// </summary>
        public int UpdateIntervalMS { get; private set; }
        /// <summary>
        /// Time run so far.
        /// </summary>
        public long PassTimeMS { get; private set; }
        public bool IsSyncZ { get; set; }
        public Random RandomN { get; private set; }

        internal int GenObjectID()
        {
            return ++mNextObjectID;
        }

        #region objects

        public IEnumerable<InstanceZoneObject> allObjs()
        {
            return mObjects.ToArray();
        }

        public InstanceZoneObject getObject(int id)
        {
            InstanceZoneObject obj;
            mObjectMap.TryGetValue(id, out obj);
            return obj;
        }

        public InstanceUnit getUnit(int id)
        {
            return getObject(id) as InstanceUnit;
        }

        /// <summary>
        /// Makes a unit through TemplateManager.Factory and adds it at (x, y).
        /// </summary>
        public InstanceUnit AddUnit(UnitInfo info, string name, byte force, int level, float x, float y, float direction)
        {
            InstanceUnit unit = TemplateManager.Factory.CreateUnit(this, info, name, force, level);
            if (unit == null)
            {
                return null;
            }
            unit.setPos(x, y, false);
            unit.Direction = direction;
            addObject(unit);
            return unit;
        }

        /// <summary>
        /// Makes an item through TemplateManager.Factory and adds it at (x, y).
        /// </summary>
        public InstanceItem AddItem(ItemTemplate item, string name, float x, float y, float direction, byte force, InstanceUnit creater)
        {
            if (item == null)
            {
                return null;
            }
            InstanceItem obj = TemplateManager.Factory.CreateItem(this, item, name, force, creater);
            if (obj == null)
            {
                return null;
            }
            obj.setPos(x, y, false);
            obj.Direction = direction;
            addObject(obj);
            return obj;
        }

        /// <summary>
        /// Launches the spell ls.SpellID for launcher from (x, y) toward the unit targetID, or
        /// toward targetPos when there is no such unit.
        /// </summary>
        public void unitLaunchSpell(InstanceUnit launcher, LaunchSpell ls, float x, float y, int targetID, Vector2 targetPos)
        {
            SpellTemplate data = Templates.getSpell(ls.SpellID);
            if (data == null)
            {
                return;
            }
            if (!TemplateManager.Formula.TryLaunchSpell(launcher, ref data) || data == null)
            {
                return;
            }
            InstanceSpell spell = TemplateManager.Factory.CreateSpell(this, data, ls, launcher, launcher, 0);
            if (spell == null)
            {
                return;
            }
            InstanceUnit target = getUnit(targetID);
            spell.SetTarget(target, targetPos != null ? targetPos : (target != null ? new Vector2(target.X, target.Y) : new Vector2(x, y)));
            if (ls.PType == LaunchSpell.PosType.POS_TYPE_TARGET && spell.TargetPos != null)
            {
                spell.setPos(spell.TargetPos.X, spell.TargetPos.Y, false);
            }
            else
            {
                spell.setPos(x, y, false);
            }
            spell.Direction = launcher != null ? launcher.Direction + ls.StartAngle : ls.StartAngle;
            addObject(spell);
        }

        private void addObject(InstanceZoneObject obj)
        {
            mObjects.Add(obj);
            mObjectMap[obj.ID] = obj;
            obj.doAdded(this);
            if (obj.ClientVisible)
            {
                ObjectEvent evt = obj.makeAddEvent();
                if (evt != null)
                {
                    queueObjectEvent(obj, evt);
                }
            }
            foreach (ObjectEvent e in obj.takePendingEvents())
            {
                queueEvent(e);
            }
            obj.doActivated();
        }

        /// <summary>
        /// Takes obj out of the zone at the end of this tick.
        /// </summary>
        public void RemoveObject(InstanceZoneObject obj)
        {
            if (obj != null && obj.Parent == this && !obj.IsRemoving)
            {
                obj.IsRemoving = true;
                mRemoveList.Add(obj);
            }
        }

        private void doRemoves()
        {
            while (mRemoveList.Count > 0)
            {
                InstanceZoneObject obj = mRemoveList[0];
                mRemoveList.RemoveAt(0);
                mObjects.Remove(obj);
                mObjectMap.Remove(obj.ID);
                if (obj.ClientVisible)
                {
                    queueObjectEvent(obj, new RemoveObjectEvent());
                }
                obj.doRemoved();
            }
        }

        internal void raiseUnitDead(InstanceUnit unit, InstanceUnit attacker)
        {
            if (OnUnitDead != null)
            {
                OnUnitDead(this, unit, attacker);
            }
        }

        #endregion

        #region update

        /// <summary>
        /// Runs one tick of intervalMS. Events queued since the last tick ended go out first.
        /// </summary>
        public virtual void Update(int intervalMS)
        {
            flushEvents();
            UpdateIntervalMS = intervalMS;
            PassTimeMS += intervalMS;
            while (mActions.Count > 0)
            {
                Action act = mActions.Dequeue();
                ObjectAction oa = act as ObjectAction;
                if (oa != null && act.sender != null && act.sender.Parent == this)
                {
                    TemplateManager.Formula.OnUnitHandleNetMessage(act.sender, oa);
                }
            }
            mTimeTasks.Update(intervalMS);
            foreach (InstanceZoneObject obj in mObjects.ToArray())
            {
                if (obj.Parent == this && !obj.IsRemoving)
                {
                    obj.doUpdate();
                }
            }
            doRemoves();
            flushEvents();
        }

        /// <summary>
        /// Sends every queued event to the listener, in the order queued.
        /// </summary>
        protected void flushEvents()
        {
            while (mEvents.Count > 0)
            {
                Event e = mEvents.Dequeue();
                if (mListener != null)
                {
                    mListener.onEventHandler(e);
                }
            }
        }

        /// <summary>
        /// Queues e for the listener; it goes out at the end of the current (or next) tick.
        /// </summary>
        public void queueEvent(Event e)
        {
            mEvents.Enqueue(e);
        }

        /// <summary>
        /// Queues an event of obj. Events of an object not yet in the zone wait and follow its
        /// add event.
        /// </summary>
        public void queueObjectEvent(InstanceZoneObject obj, ObjectEvent e)
        {
            e.ObjectID = obj.ID;
            if (!obj.IsInZone && obj.Parent == this)
            {
                obj.addPendingEvent(e);
                return;
            }
            queueEvent(e);
        }

        /// <summary>
        /// Queues an action from a client; at the next tick an ObjectAction goes to
        /// IFormula.OnUnitHandleNetMessage for its sender.
        /// </summary>
        public void pushAction(Action action)
        {
            mActions.Enqueue(action);
        }

        public TimeTaskMS AddTimeDelayMS(int delayMS, TickHandler handler)
        {
            return mTimeTasks.AddTimeDelayMS(delayMS, handler);
        }

        #endregion

        #region battle

        /// <summary>
        /// Whether src may cast at target as expectTarget: by default target must be active
        /// (whiplash_dead: still in the zone), and ENEMY means another force, ALLY and SUMMON the
        /// same force, SELF and LAUNCHER src itself.
        /// </summary>
        public virtual bool IsAttackable(InstanceUnit src, InstanceUnit target, SkillTemplate.CastTarget expectTarget, bool whiplash_dead = false)
        {
            if (src == null || target == null)
            {
                return false;
            }
            if (whiplash_dead ? !target.IsAttackable : !target.IsActive)
            {
                return false;
            }
            switch (expectTarget)
            {
                case SkillTemplate.CastTarget.ENEMY:
                    return src.Force != target.Force;
                case SkillTemplate.CastTarget.ALLY:
                case SkillTemplate.CastTarget.SUMMON:
                    return src.Force == target.Force;
                case SkillTemplate.CastTarget.SELF:
                case SkillTemplate.CastTarget.LAUNCHER:
                    return src == target;
            }
            return false;
        }

        #endregion

        #region geometry of an open map

        /// <summary>
        /// Every object in the zone.
        /// </summary>
        public List<InstanceZoneObject> getNearObjects(float x, float y)
        {
            return new List<InstanceZoneObject>(mObjects);
        }

        /// <summary>
        /// Objects whose body reaches within r of (x, y).
        /// </summary>
        public List<InstanceZoneObject> getNearObjects(float x, float y, float r)
        {
            List<InstanceZoneObject> ret = new List<InstanceZoneObject>();
            foreach (InstanceZoneObject obj in mObjects)
            {
                if (CMath.includeRoundPoint(x, y, r + obj.BodyBlockSize, obj.X, obj.Y))
                {
                    ret.Add(obj);
                }
            }
            return ret;
        }

        /// <summary>
        /// Whether the bodies of a and b overlap.
        /// </summary>
        public bool intersectObject2(InstanceZoneObject a, InstanceZoneObject b)
        {
            return CMath.getDistance(a.X, a.Y, b.X, b.Y) < a.BodyBlockSize + b.BodyBlockSize;
        }

        /// <summary>
        /// Whether the map blocks the line; an open map never does.
        /// </summary>
        public bool intersectLineMap(float x1, float y1, float x2, float y2)
        {
            return false;
        }

        /// <summary>
        /// A path on an open map: straight to the end point.
        /// </summary>
        public AstarManhattan.MWayPoint findPath(float sx, float sy, float dx, float dy)
        {
            return new AstarManhattan.MWayPoint(dx, dy);
        }

        #endregion
    }

    /// <summary>
    /// Builds zones and the objects in them. The game installs its own as TemplateManager.Factory.
    /// </summary>
    public class InstanceZoneFactory
    {
        public InstanceZoneFactory()
        {
        }

        /// <summary>
        /// spaceDiv is the size of a space division cell (unused on an open map).
        /// </summary>
        public virtual CommonAI.Zone.ZoneEditor.EditorScene CreateEditorScene(TemplateManager templates, InstanceZoneListener listener, CommonAI.Zone.ZoneEditor.SceneData data, CommonAI.Zone.Instance.Script.ISceneScriptFactory scriptFactory, int spaceDiv)
        {
            return new CommonAI.Zone.ZoneEditor.EditorScene(templates, listener, data);
        }

        public virtual InstanceUnit CreateUnit(InstanceZone zone, UnitInfo info, string name, byte force, int level)
        {
            return new InstanceUnit(zone, info, name, force, level);
        }

        public virtual InstanceSpell CreateSpell(InstanceZone zone, SpellTemplate data, LaunchSpell launch, InstanceUnit launcher, InstanceZoneObject sender, int chainLevel)
        {
            return new InstanceSpell(zone, data, launch, launcher, sender, chainLevel);
        }

        public virtual InstanceItem CreateItem(InstanceZone zone, ItemTemplate item, string name, byte force, InstanceUnit creater)
        {
            return new InstanceItem(zone, item, name, force, creater);
        }

        public virtual HateSystem CreateHateSystem(InstanceUnit owner)
        {
            return new HateSystem(owner);
        }
    }
}

namespace CommonAI.Zone.Instance.Script
{
    /// <summary>
    /// Makes the scripts of a scene; the stand-in runs no scene scripts.
    /// </summary>
    public interface ISceneScriptFactory
    {
    }
}
