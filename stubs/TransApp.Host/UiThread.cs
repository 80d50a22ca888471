// Stands in for Android and the Xamarin.Forms platform: the app's main (UI) thread, like Android's
// main looper. Device.BeginInvokeOnMainThread, timers and the continuations of the app's awaits (through
// this SynchronizationContext) run here one at a time; the host waits until this work has settled, and with it
// the app's server calls and its work on other threads.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Threading;
using System.Threading.Tasks;

namespace TransApp.Host
{
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly HttpRequests _http = new HttpRequests();
        private readonly AsyncLocal<object> _appFlow;
        private int _pending;
        private int _offUiWork;
        private long _executed;
        private long _lastWorkMs;

        public UiThread()
        {
            // Each flow of the app begins on this thread and carries its value (an await's continuation, Task.Run and
            // timers take it along); another thread that runs such a flow, e.g. reading a server's answer, counts as
            // the app's work until it lets go of it.
            _appFlow = new AsyncLocal<object>(change =>
            {
                if (!IsCurrent)
                {
                    Interlocked.Add(ref _offUiWork, (change.CurrentValue != null ? 1 : 0) - (change.PreviousValue != null ? 1 : 0));
                }
            });
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        /// <summary>Runs on the UI thread after each piece of work that leaves the queue empty.</summary>
        public Action Idle { get; set; }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public long Executed => Interlocked.Read(ref _executed);

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return true; });

        public override SynchronizationContext CreateCopy() => this;

        public void Enqueue(Action action)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(action);
        }

        /// <summary>Runs the function on the UI thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }
            var done = new TaskCompletionSource<T>();
            Enqueue(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until the queue is empty, no HTTP request is in flight (till its answer is read), no other thread
        /// runs the app's work, the thread pool has nothing queued and the UI thread has been quiet for the given
        /// time; false when max passed first.
        /// </summary>
        public bool WaitUntilSettled(TimeSpan quiet, TimeSpan max)
        {
            var until = _clock.ElapsedMilliseconds + (long)max.TotalMilliseconds;
            while (_clock.ElapsedMilliseconds < until)
            {
                if (Volatile.Read(ref _pending) == 0 && Volatile.Read(ref _http.InFlight) == 0 && Volatile.Read(ref _offUiWork) == 0
                    && ThreadPool.PendingWorkItemCount == 0
                    && _clock.ElapsedMilliseconds - Interlocked.Read(ref _lastWorkMs) >= quiet.TotalMilliseconds)
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            _appFlow.Value = this;
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                // An exception here ends the process, as one on a phone's main thread ends the app.
                action();
                if (_queue.Count == 0)
                {
                    Idle?.Invoke();
                }
                Interlocked.Increment(ref _executed);
                Interlocked.Exchange(ref _lastWorkMs, _clock.ElapsedMilliseconds);
                Interlocked.Decrement(ref _pending);
            }
        }

        /// <summary>HttpClient's requests from start until the answer has been read (its RequestStart and RequestStop events).</summary>
        private sealed class HttpRequests : EventListener
        {
            public int InFlight;

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http")
                {
                    EnableEvents(source, EventLevel.Informational);
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart")
                {
                    Interlocked.Increment(ref InFlight);
                }
                else if (e.EventName == "RequestStop")
                {
                    Interlocked.Decrement(ref InFlight);
                }
            }
        }
    }
}
