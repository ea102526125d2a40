// Stands in for the platform's UI thread (WPF Dispatcher / Android main Looper).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace LannoTix.Host
{
    /// <summary>
    /// One thread that runs the posted work in order. It is its own SynchronizationContext, so the code after an
    /// await in a UI handler comes back to it, as on a real UI thread.
    /// </summary>
    public sealed class UiLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _pending;
        private int _asyncVoid;

        public UiLoop()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Work queued or running.</summary>
        public int Pending => Volatile.Read(ref _pending);

        /// <summary>async void handlers (Clicked, Tapped...) still running.</summary>
        public int AsyncVoid => Volatile.Read(ref _asyncVoid);

        public long LastWork { get; private set; } = Environment.TickCount64;

        /// <summary>Exceptions that escaped to the loop (as an unhandled exception on a UI thread).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(() => d(state));
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref _asyncVoid);

        public override void OperationCompleted() => Interlocked.Decrement(ref _asyncVoid);

        private void Loop()
        {
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                SetSynchronizationContext(this);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    lock (Errors)
                    {
                        Errors.Add(e);
                    }
                    Console.Error.WriteLine("!! " + e);
                }
                LastWork = Environment.TickCount64;
                Interlocked.Decrement(ref _pending);
            }
        }
    }
}
