// Stand-in for the Android host's main thread (Looper) and MAUI's dispatcher on it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace CybeTra.Host;

/// <summary>The main thread's queue: work posted from any thread runs on the host's main thread.</summary>
public sealed class MainLoop : SynchronizationContext
{
    private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
    private int pendingTimers;

    public Thread Thread { get; } = Thread.CurrentThread;

    public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (Thread.CurrentThread == Thread)
        {
            d(state);
            return;
        }

        using var done = new ManualResetEventSlim();
        Post(_ => { try { d(state); } finally { done.Set(); } }, null);
        done.Wait();
    }

    public override SynchronizationContext CreateCopy() => this;

    public void PostDelayed(TimeSpan delay, Action action)
    {
        Interlocked.Increment(ref pendingTimers);
        Task.Delay(delay).ContinueWith(_ => Post(__ => { Interlocked.Decrement(ref pendingTimers); action(); }, null));
    }

    /// <summary>Runs queued work until nothing has come for <paramref name="quiet"/> and no short timer is pending, or until <paramref name="limit"/>.</summary>
    public void RunUntilIdle(TimeSpan quiet, TimeSpan limit)
    {
        var end = DateTime.UtcNow + limit;
        while (DateTime.UtcNow < end)
        {
            if (queue.TryTake(out var item, quiet))
            {
                Run(item);
            }
            else if (Volatile.Read(ref pendingTimers) == 0)
            {
                return;
            }
        }
    }

    private static void Run((SendOrPostCallback Callback, object State) item)
    {
        try
        {
            item.Callback(item.State);
        }
        catch (Exception e)
        {
            // An exception from posted work is printed and the loop carries on, whereas an
            // unhandled exception on Android's main looper ends the app.
            Console.WriteLine($"! unhandled: {e.GetType().Name}: {e.Message}");
        }
    }
}

public sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
    private readonly MainLoop loop;

    public HostDispatcher(MainLoop loop) => this.loop = loop;

    public bool IsDispatchRequired => Thread.CurrentThread != loop.Thread;

    public bool Dispatch(Action action)
    {
        loop.Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        loop.PostDelayed(delay, action);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new HostTimer(loop);

    /// <summary>
    /// Gives this dispatcher to any thread, where MAUI on Android gives none to a thread without a
    /// looper.
    /// </summary>
    public IDispatcher GetForCurrentThread() => this;

    private sealed class HostTimer : IDispatcherTimer
    {
        private readonly MainLoop loop;
        private Timer timer;

        public HostTimer(MainLoop loop) => this.loop = loop;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => timer != null;

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (!IsRepeating)
                {
                    Stop();
                }

                Tick?.Invoke(this, EventArgs.Empty);
            }, null), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
