// Stand-in for System.Windows.Threading.Dispatcher: the phone's one UI thread. Work handed to
// BeginInvoke, and the continuations of awaits started on that thread, run on it in order.
// DispatcherTimer ticks on it; WaitUntilIdle lets the shell and tests wait for it to settle, and
// PendingOperations tells them which async methods begun on it still await their work.
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherOperation
    {
        internal readonly ManualResetEventSlim Done = new ManualResetEventSlim(false);
    }

    public class Dispatcher
    {
        private readonly BlockingCollection<(Delegate Work, object[] Args, DispatcherOperation Operation)> _queue =
            new BlockingCollection<(Delegate, object[], DispatcherOperation)>();
        private readonly Thread _thread;
        private int _pending;

        internal Dispatcher()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        /// <summary>Raised on the UI thread when the work it ran threw.</summary>
        internal static event Action<Exception> UnhandledException;

        public bool CheckAccess()
        {
            return Thread.CurrentThread == _thread;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            return BeginInvoke((Delegate)a);
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            var operation = new DispatcherOperation();
            Interlocked.Increment(ref _pending);
            _queue.Add((d, args, operation));
            return operation;
        }

        /// <summary>True while no work waits or runs on the UI thread.</summary>
        internal bool IsIdle { get { return Volatile.Read(ref _pending) == 0; } }

        /// <summary>Waits until no work waits or runs on the UI thread (work queued by that work, and
        /// timers that fall due meanwhile, included); false if the timeout passed first. Stand-in's own:
        /// the phone shell and the tests wait with it for the app to settle. Not to be called on the UI thread.</summary>
        public bool WaitUntilIdle(TimeSpan timeout)
        {
            if (CheckAccess()) throw new InvalidOperationException("WaitUntilIdle on the UI thread would never return.");
            var deadline = DateTime.UtcNow + timeout;
            lock (_idleLock)
            {
                while (!IsIdle)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(_idleLock, left);
                }
            }
            return true;
        }

        private readonly object _idleLock = new object();

        private int _operations;

        /// <summary>The async void methods begun on the UI thread (event handlers, page overrides) that
        /// have not ended yet: they await work (a network answer, a task) whose end comes back to the
        /// UI thread. Stand-in's own: the phone shell waits for them, bounded, before it shows the page.</summary>
        public int PendingOperations { get { return Volatile.Read(ref _operations); } }

        internal void OperationStarted()
        {
            Interlocked.Increment(ref _operations);
        }

        internal void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            foreach (var item in _queue.GetConsumingEnumerable())
            {
                try
                {
                    item.Work.DynamicInvoke(item.Args);
                }
                catch (Exception e)
                {
                    var inner = e is Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    var handler = UnhandledException;
                    if (handler != null) handler(inner); else Console.Error.WriteLine("UI thread: " + inner);
                }
                finally
                {
                    item.Operation.Done.Set();
                    if (Interlocked.Decrement(ref _pending) == 0)
                    {
                        lock (_idleLock) Monitor.PulseAll(_idleLock);
                    }
                }
            }
        }
    }

    /// <summary>A timer whose Tick is raised on the UI thread every Interval while it is enabled.</summary>
    public class DispatcherTimer
    {
        private Timer _timer;
        private TimeSpan _interval;

        public TimeSpan Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                if (_timer != null) _timer.Change(value, value);
            }
        }

        public bool IsEnabled { get { return _timer != null; } }

        public event EventHandler Tick;

        public void Start()
        {
            if (_timer != null) return;
            var dispatcher = Deployment.Current.Dispatcher;
            _timer = new Timer(_ => dispatcher.BeginInvoke(new Action(OnTick)), null, _interval, _interval);
        }

        public void Stop()
        {
            if (_timer == null) return;
            _timer.Dispose();
            _timer = null;
        }

        private void OnTick()
        {
            if (_timer != null && Tick != null) Tick(this, EventArgs.Empty);
        }
    }

    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _dispatcher.BeginInvoke(new Action(() => d(state)));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_dispatcher.CheckAccess()) d(state);
            else _dispatcher.BeginInvoke(new Action(() => d(state))).Done.Wait();
        }

        /// <summary>An async void method begins on the UI thread: the dispatcher counts it until it ends.</summary>
        public override void OperationStarted()
        {
            _dispatcher.OperationStarted();
        }

        public override void OperationCompleted()
        {
            _dispatcher.OperationCompleted();
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
