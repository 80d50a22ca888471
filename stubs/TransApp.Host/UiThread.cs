// Stands in for Android and the Xamarin.Forms platform: the app's main (UI) thread, like Android's
// main looper. Device.BeginInvokeOnMainThread, timers and the continuations of the app's awaits (through
// this SynchronizationContext) run here one at a time; the host waits until this work has settled.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace TransApp.Host
{
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private int _pending;
        private int _httpInFlight;
        private long _executed;
        private long _lastWorkMs;

        public UiThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
            // HttpClient reports each request's start and stop; a request in flight keeps the app busy.
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        {
                            Interlocked.Increment(ref _httpInFlight);
                        }
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        {
                            Interlocked.Decrement(ref _httpInFlight);
                        }
                    }));
                }
            }));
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
        /// Waits until the queue is empty, no HTTP request is in flight, the thread pool has nothing
        /// queued and the UI thread has been quiet for the given time; false when max passed first.
        /// </summary>
        public bool WaitUntilSettled(TimeSpan quiet, TimeSpan max)
        {
            var until = _clock.ElapsedMilliseconds + (long)max.TotalMilliseconds;
            while (_clock.ElapsedMilliseconds < until)
            {
                if (Volatile.Read(ref _pending) == 0 && Volatile.Read(ref _httpInFlight) == 0 && ThreadPool.PendingWorkItemCount == 0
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

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;

            public Observer(Action<T> onNext)
            {
                _onNext = onNext;
            }

            public void OnNext(T value) => _onNext(value);

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
