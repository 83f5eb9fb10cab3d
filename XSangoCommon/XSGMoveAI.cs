/*
 * Steers the unit toward TargetX/TargetY one zone tick per Update call, switching between three
 * modes: moving straight at the target, following a waypoint chain from zone.findPath, and a
 * side-step run by XSGMoveTurnPos. A shared hold timer gates every tick. IsNoWay latches once no
 * path is found. Callers set the target properties, call Update each frame and read the returned
 * MoveBlockResult.
 */
using CommonAI.Zone;
using CommonAI.RTS;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Helper;
using CommonAI.RTS.Manhattan;
using CommonAI.RTS.RVO;

namespace XSangoCommon
{
    public class XSGMoveAI
    {
        public readonly InstanceUnit unit;
        public readonly InstanceZone zone;

        private XSGMoveTurnPos turnLR;
        private AstarManhattan.MWayPoint next_path;
        TimeExpire<int> holdTime;

        public XSGMoveAI(InstanceUnit owner)
        {
            unit = owner;
            zone = owner.Parent;
            turnLR = new XSGMoveTurnPos(unit);

            holdTime = new TimeExpire<int>(owner.Templates.CFG.AI_MOVE_AI_HOLD_TIME_MS);
            holdTime.Update(owner.Templates.CFG.AI_MOVE_AI_HOLD_TIME_MS);
        }

        public float TargetX { get; set; }
        public float TargetY { get; set; }
        public bool IsNoWay { get; private set; }

        public MoveBlockResult Update()
        {
            MoveBlockResult mcs;
            mcs = default(MoveBlockResult);

            // IsNoWay is only ever set to true in this class, so after a failed path search every
            // later call returns 128 without moving.
            if (IsNoWay)
            {
                mcs.result = 128;
                return mcs;
            }

            if (!holdTime.Update(zone.UpdateIntervalMS))
            {
                mcs.result = 64;
                return mcs;
            }

            if (!turnLR.IsEnd)
            {
                // An active side-step takes priority; a true return from move ends it, and results
                // masked by 48 also restart the hold wait.
                if (turnLR.move(unit.MoveSpeedSEC, zone.UpdateIntervalMS, out mcs))
                {
                    if ((mcs.result & 48) != 0)
                    {
                        holdTime.Reset();
                    }
                    turnLR.Stop();
                }
            }
			else
			{
                if (next_path != null)
                {
                    unit.faceTo(next_path.X, next_path.Y);
                    mcs = unit.moveBlockTo(next_path.X, next_path.Y, unit.MoveSpeedSEC, zone.UpdateIntervalMS);

                    if ( (mcs.result & 135) != 0 ||
                         (mcs.result & 8) != 0 )
                    {
                        // Any bit of 135 or 8 advances to the next waypoint; a null Next sends the
                        // unit back to direct movement on the next tick.
                        next_path = next_path.Next;
                    }
                    else
                    {
                        // Once the line between target and unit no longer intersects the map, the
                        // path is dropped and the unit heads straight for the target.
                        if (!zone.intersectLineMap(TargetX, TargetY, unit.X, unit.Y))
                        {
                            next_path = null;
                        }
                    }
                }
                else
                {
                    unit.faceTo(TargetX, TargetY);
                    mcs = unit.moveBlockTo(TargetX, TargetY, unit.MoveSpeedSEC, zone.UpdateIntervalMS);

                    if ((mcs.result & 48) != 0)
                    {
                        next_path = zone.findPath(unit.X, unit.Y, TargetX, TargetY);
                        if (next_path == null)
                        {
                            IsNoWay = true;
                        }
                    }
                    else if ((mcs.result & 2) != 0)
                    {
                        turnLR.Start(TargetX, TargetY, mcs.obj);
                    }
                }
			}


            return mcs;
        }
    }
	
}
