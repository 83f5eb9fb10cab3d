using System;
using System.Collections.Generic;

namespace XSangoCommon
{
    public class FrameTaskQueue
    {
        List<FrameTask> frameTaskList = new List<FrameTask>();

        /// <summary>
        /// Adds a task that runs once after the given number of frames.
        /// </summary>
        public void AddFrameTask(int intervalFrameCount, Action callback)
        {
            FrameTask task = new FrameTask(intervalFrameCount, 1, callback);
            lock (frameTaskList)
            {
                frameTaskList.Add(task);
            }
        }

        /// <summary>
        /// Update takes the lock that AddFrameTask uses. Index i is stepped back after a
        /// removal so that the next task is not skipped.
        /// </summary>
        public void Update()
        {
            lock (frameTaskList)
            {
                for (int i = 0; i < frameTaskList.Count; i++)
                {
                    FrameTask t = frameTaskList[i];
                    t.Update();
                    if (t.IsOver)
                    {
                        frameTaskList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }
}
