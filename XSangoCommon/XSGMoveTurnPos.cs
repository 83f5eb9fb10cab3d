/*
 * Holds a one-off movement goal for a unit stepping around an obstacle. Start stores the goal and
 * the touched object and clears IsEnd. move pushes the owner toward the goal each tick through
 * moveImpactTo, and Stop marks the step finished. IsEnd starts true, so nothing moves before
 * Start.
 */
using CommonAI.Zone.Instance;
using CommonAI.RTS;
using CommonAI.Zone.Helper;
using CommonAI.RTS.MoveRecord;


namespace XSangoCommon
{
    public class XSGMoveTurnPos
    {
        public InstanceUnit Owner { get; private set; }

        private InstanceZoneObject Touched { set; get; }

        private Vector2 TargetPos;

        public bool IsEnd { get; private set; }

        public float X { get; private set; }
        public float Y { get; private set; }
        bool m_FaceTo;
        public bool FaceTo { get { return m_FaceTo; } }

        private int random;
        public XSGMoveTurnPos(InstanceUnit owner)
        {
            Owner = owner;
            IsEnd = true;
            random = Owner.RandomN.Next(0, 10);
        }

        public void Start(float targetX, float targetY,InstanceZoneObject touched)
        {
            Touched = touched;

            IsEnd = false;
            TargetPos = new Vector2(targetX, targetY);
            X = targetX;
            Y = targetY;
        }

        public void Stop()
        {
            IsEnd = true;
        }

        public bool move(float speedSEC, int intervalMS, out MoveBlockResult result)
        {
            if (m_FaceTo)
                Owner.faceTo(X, Y);

            result = default(MoveBlockResult);
            // The bool from moveImpactTo is passed straight back; XSGMoveAI stops the turn when it
            // is true.
            return Owner.moveImpactTo(X, Y, speedSEC, intervalMS);
        }

    }
}
