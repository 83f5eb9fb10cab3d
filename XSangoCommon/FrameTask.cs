/*
 * Counts calls to Update and runs the callback once every intervalFrameCount calls, until it has
 * run repeatCount times; then it marks itself over. For example, interval 3 with repeat 2 fires on
 * calls 3 and 6 and is over after call 6. If repeatCount is zero or less, the callback never runs
 * and the task never ends.
 */
using System;

namespace XSangoCommon
{
    public class FrameTask
    {
        public FrameTask(int intervalFrameCount, int repeatCount, Action callback)
        {
            this.callback = callback;
            this.intervalFrameCount = intervalFrameCount;
            this.repeatCount = repeatCount;
        }

        readonly int intervalFrameCount;
        readonly Action callback;
        readonly int repeatCount;

        bool isPause = false;
        int repeatTimes = 0;
        int passFrameCount = 0;
        bool isOver = false;

        public bool IsOver
        {
            get { return isOver; }
        }

        internal void Update()
        {
            if (isPause) return;
            if (isOver) return;
            passFrameCount++;
            if (!(this.intervalFrameCount <= passFrameCount)) return;
            passFrameCount = 0;

            if (repeatCount > 0)
            {
                callback();
                repeatTimes++;

                if (repeatTimes >= repeatCount)
                {
                    isOver = true;
                    return;
                }
            }

        }
    }
}
