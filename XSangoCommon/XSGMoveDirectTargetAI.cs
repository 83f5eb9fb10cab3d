/*
 * Chases a live target unit. On each Update that the hold timer lets through, the unit faces the
 * target's current position and moves toward it at the speed given to the constructor. A move
 * result masked by 48 asks the zone for a path, and a null path sets IsNoWay.
 */
using CommonAI.Zone;
using CommonAI.RTS;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Helper;
using CommonAI.RTS.Manhattan;
using CommonAI.RTS.RVO;

namespace XSangoCommon
{
    public class XSGMoveDirectTargetAI
    {
        public readonly InstanceUnit unit;
        public readonly InstanceUnit target;
        public readonly InstanceZone zone;

        private AstarManhattan.MWayPoint next_path;

        TimeExpire<int> holdTime;
        float speed = 0;
        public XSGMoveDirectTargetAI(InstanceUnit owner, InstanceUnit target,float speed)
        {
            this.speed = speed;
            unit = owner;
            this.target = target;
            zone = owner.Parent;

            holdTime = new TimeExpire<int>(owner.Templates.CFG.AI_MOVE_AI_HOLD_TIME_MS);
            holdTime.Update(owner.Templates.CFG.AI_MOVE_AI_HOLD_TIME_MS);
        }

        public bool IsNoWay { get; private set; }

        public void Update()
        {
            MoveBlockResult mcs;
            mcs = default(MoveBlockResult);

            if (IsNoWay)
            {
                mcs.result = 128;
            }

            if (!holdTime.Update(zone.UpdateIntervalMS))
            {
                mcs.result = 64;
                // A tick held back by the timer does no movement at all.
                return;
            }

            {
                unit.faceTo(target.X,target.Y);
                // Target coordinates are re-read every tick, so the chase follows a moving target.
                MoveBlockResult result = unit.moveBlockTo(target.X, target.Y, speed, zone.UpdateIntervalMS);

                if ((result.result & 48) != 0)
                {
                    next_path = zone.findPath(unit.X, unit.Y, target.X, target.Y);
                    if (next_path == null)
                    {
                        IsNoWay = true;
                    }
                }
            }

        }
    }
	
}
