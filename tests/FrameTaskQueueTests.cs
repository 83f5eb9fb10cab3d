/*
 * Checks that FrameTaskQueue runs each task exactly once, on the Update call its interval names.
 * Tasks with equal intervals run in the order they were added, and none of the tasks added from
 * another thread while updates run is lost.
 */
using System.Collections.Generic;
using System.Threading;
using XSangoCommon;
using Xunit;

public class FrameTaskQueueTests
{
    [Fact]
    public void RunsEachTaskOnceAfterItsIntervalAndKeepsTheOthersInOrder()
    {
        var ran = new List<string>();
        var queue = new FrameTaskQueue();
        // Interval 1 runs on the first Update, 2 on the second and 3 on the third, so "b" and "c"
        // both run on the third in add order.
        queue.AddFrameTask(1, () => ran.Add("a"));
        queue.AddFrameTask(3, () => ran.Add("b"));
        queue.AddFrameTask(3, () => ran.Add("c"));
        queue.AddFrameTask(2, () => ran.Add("d"));

        queue.Update();
        Assert.Equal(new[] { "a" }, ran);
        queue.Update();
        Assert.Equal(new[] { "a", "d" }, ran);
        queue.Update();
        Assert.Equal(new[] { "a", "d", "b", "c" }, ran);
        // Five more updates add nothing, showing a task is dropped after it runs rather than
        // repeated.
        for (int i = 0; i < 5; i++)
        {
            queue.Update();
        }
        Assert.Equal(new[] { "a", "d", "b", "c" }, ran);
    }

    [Fact]
    public void TasksAddedFromAnotherThreadWhileItUpdatesAllRun()
    {
        int ran = 0;
        var queue = new FrameTaskQueue();
        var adder = new Thread(() =>
        {
            for (int i = 0; i < 100000; i++)
            {
                // The task body runs only inside Update on the test thread, so the unlocked
                // increment is not shared between threads.
                queue.AddFrameTask(1, () => ran++);
            }
        });
        adder.Start();
        while (adder.IsAlive)
        {
            queue.Update();
        }
        // One last Update runs tasks the adder queued after the loop last saw it alive.
        queue.Update();
        Assert.Equal(100000, ran);
    }
}
