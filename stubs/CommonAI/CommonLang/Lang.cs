// Stand-in for the closed engine's CommonLang core helpers: bit sets, math, clock and timed tasks.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CommonLang
{
    /// <summary>
    /// Eight flags in one byte.
    /// </summary>
    public class BitSet8
    {
        public byte Mask { get; set; }

        public BitSet8()
        {
        }

        public bool Get(int index)
        {
            return (Mask & (1 << index)) != 0;
        }

        public void Set(int index, bool value)
        {
            if (value)
            {
                Mask = (byte)(Mask | (1 << index));
            }
            else
            {
                Mask = (byte)(Mask & ~(1 << index));
            }
        }
    }

    /// <summary>
    /// Sixty-four flags in one long.
    /// </summary>
    public class BitSet64
    {
        public long Mask { get; set; }

        public BitSet64()
        {
        }

        public bool Get(int index)
        {
            return (Mask & (1L << index)) != 0;
        }

        public void Set(int index, bool value)
        {
            if (value)
            {
                Mask |= (1L << index);
            }
            else
            {
                Mask &= ~(1L << index);
            }
        }
    }

    public static class CMath
    {
        public static float getDistance(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// True when the point (px, py) lies inside the circle of radius r round (cx, cy).
        /// </summary>
        public static bool includeRoundPoint(float cx, float cy, float r, float px, float py)
        {
            float dx = px - cx;
            float dy = py - cy;
            return dx * dx + dy * dy <= r * r;
        }
    }

    public static class CUtils
    {
        private static readonly Stopwatch sClock = Stopwatch.StartNew();

        /// <summary>
        /// Wall clock milliseconds since the process started.
        /// </summary>
        public static long CurrentTimeMS
        {
            get { return sClock.ElapsedMilliseconds; }
        }
    }

    public delegate void TickHandler(TimeTaskMS task);

    /// <summary>
    /// One delayed call, run once when its delay has passed.
    /// </summary>
    public class TimeTaskMS
    {
        public int DelayMS { get; private set; }
        public int PassTimeMS { get; private set; }
        public bool IsDone { get; private set; }
        private readonly TickHandler mHandler;

        internal TimeTaskMS(int delayMS, TickHandler handler)
        {
            DelayMS = delayMS;
            mHandler = handler;
        }

        /// <summary>
        /// Cancels the task if it has not run yet.
        /// </summary>
        public void Stop()
        {
            IsDone = true;
        }

        internal void Update(int intervalMS)
        {
            if (IsDone)
            {
                return;
            }
            PassTimeMS += intervalMS;
            if (PassTimeMS >= DelayMS)
            {
                IsDone = true;
                mHandler(this);
            }
        }
    }

    public class TimeTaskQueue
    {
        private readonly List<TimeTaskMS> mTasks = new List<TimeTaskMS>();

        public TimeTaskQueue()
        {
        }

        public TimeTaskMS AddTimeDelayMS(int delayMS, TickHandler handler)
        {
            TimeTaskMS task = new TimeTaskMS(delayMS, handler);
            mTasks.Add(task);
            return task;
        }

        /// <summary>
        /// Advances every task. Tasks added by a handler during this call start counting on the
        /// next call.
        /// </summary>
        public void Update(int intervalMS)
        {
            if (mTasks.Count == 0)
            {
                return;
            }
            TimeTaskMS[] tasks = mTasks.ToArray();
            foreach (TimeTaskMS task in tasks)
            {
                task.Update(intervalMS);
            }
            mTasks.RemoveAll(t => t.IsDone);
        }
    }
}

namespace CommonLang.Log
{
    public abstract class Logger
    {
        public virtual void Log(string msg)
        {
        }

        public virtual void Error(string msg)
        {
        }
    }

    /// <summary>
    /// Drops every message.
    /// </summary>
    public class BlankLogger : Logger
    {
        public BlankLogger()
        {
        }
    }
}

namespace CommonLang.Property
{
    /// <summary>
    /// Editor description of a class or member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class DescAttribute : Attribute
    {
        public string Desc { get; private set; }
        public string Category { get; private set; }
        public bool Editable { get; private set; }

        public DescAttribute(string desc)
            : this(desc, "", true)
        {
        }

        public DescAttribute(string desc, string category)
            : this(desc, category, true)
        {
        }

        public DescAttribute(string desc, string category, bool editable)
        {
            Desc = desc;
            Category = category;
            Editable = editable;
        }
    }
}

namespace CommonLang.Property.Editor
{
    // Named by a using line only; the editor's property grids are not part of the stand-in.
    internal static class EditorNamespace
    {
    }
}

namespace CommonLang.Xml
{
    public static class XmlUtil
    {
        /// <summary>
        /// Deep copy. An IExternalizable object is copied through its own WriteExternal and
        /// ReadExternal into a new instance; anything else through ICloneable.
        /// </summary>
        public static T CloneObject<T>(T obj)
        {
            if (obj == null)
            {
                return obj;
            }
            CommonLang.IO.IExternalizable ext = obj as CommonLang.IO.IExternalizable;
            if (ext != null)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CommonLang.IO.OutputStream output = new CommonLang.IO.OutputStream(ms, null);
                ext.WriteExternal(output);
                ms.Position = 0;
                CommonLang.IO.IExternalizable copy = (CommonLang.IO.IExternalizable)Activator.CreateInstance(obj.GetType());
                copy.ReadExternal(new CommonLang.IO.InputStream(ms, null));
                return (T)copy;
            }
            ICloneable cloneable = obj as ICloneable;
            if (cloneable != null)
            {
                return (T)cloneable.Clone();
            }
            throw new NotSupportedException("XmlUtil.CloneObject: " + obj.GetType().FullName + " can not be copied");
        }
    }
}
