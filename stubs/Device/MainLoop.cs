// Part of the device stand-in: the phone's main (UI) thread. Everything the app does on the UI,
// bindings, navigation and the continuations of its awaits, runs here one item at a time.
using System.Collections.Concurrent;

namespace CalvaNor.Device;

public sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;

    public MainLoop()
    {
        thread = new Thread(Run) { IsBackground = true, Name = "main" };
        thread.Start();
    }

    public bool IsMainThread => Thread.CurrentThread == thread;

    /// <summary>Set when something the app ran on the main thread threw.</summary>
    public Action<Exception>? Crashed;

    void Run()
    {
        SetSynchronizationContext(this);
        foreach (var action in queue.GetConsumingEnumerable())
        {
            // An exception from queued work goes to Crashed and the loop moves on to the next
            // item, unlike a phone, where an exception left unhandled on the main thread ends the
            // app.
            try { action(); }
            catch (Exception e) { Crashed?.Invoke(e); }
        }
    }

    public void Stop() => queue.CompleteAdding();

    public void Enqueue(Action action)
    {
        if (!queue.IsAddingCompleted)
            queue.Add(action);
    }

    public override void Post(SendOrPostCallback d, object? state) => Enqueue(() => d(state));

    public override void Send(SendOrPostCallback d, object? state) => Invoke(() => { d(state); return Task.CompletedTask; }).GetAwaiter().GetResult();

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Runs the work on the main thread and completes when it has.</summary>
    public Task Invoke(Func<Task> work)
    {
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        Enqueue(async () =>
        {
            try { await work(); done.SetResult(); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task;
    }

    public Task<T> Invoke<T>(Func<T> work)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Enqueue(() =>
        {
            try { done.SetResult(work()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task;
    }

    // IDispatcher
    public bool IsDispatchRequired => !IsMainThread;

    public bool Dispatch(Action action)
    {
        Enqueue(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Enqueue(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    // IDispatcherProvider
    public IDispatcher GetForCurrentThread() => this;

    sealed class Timer(MainLoop loop) : IDispatcherTimer
    {
        System.Threading.Timer? timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            timer = new System.Threading.Timer(_ => loop.Enqueue(() =>
            {
                if (!IsRunning)
                    return;
                if (!IsRepeating)
                    Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
