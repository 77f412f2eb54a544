using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace BridaNia.Telemetry.Internal
{
    internal static class ObservableBufferExtensions
    {
        /// <summary>
        /// Gathers the items into batches. A batch is handed on when it holds count items, when
        /// an item for which flushNow is true arrives (that item closes its batch), when timeSpan
        /// has passed since the last batch (possibly empty), and, with what is left, when the
        /// source completes.
        /// </summary>
        public static IObservable<IList<T>> BufferUntil<T>(this IObservable<T> source, int count, TimeSpan timeSpan, Func<T, bool> flushNow, IScheduler scheduler)
        {
            return Observable.Create<IList<T>>(observer => {
                var gate = new object();
                var buffer = new List<T>();
                var timer = new SerialDisposable();

                void StartTimer()
                {
                    timer.Disposable = scheduler.Schedule(timeSpan, () => {
                        lock (gate) {
                            Emit();
                        }
                    });
                }

                void Emit()
                {
                    var batch = buffer;
                    buffer = new List<T>();
                    StartTimer();
                    observer.OnNext(batch);
                }

                StartTimer();
                var subscription = source.Subscribe(
                    item => {
                        lock (gate) {
                            buffer.Add(item);
                            if (buffer.Count >= count || flushNow(item))
                                Emit();
                        }
                    },
                    error => {
                        lock (gate) {
                            timer.Dispose();
                            observer.OnError(error);
                        }
                    },
                    () => {
                        lock (gate) {
                            timer.Dispose();
                            observer.OnNext(buffer);
                            observer.OnCompleted();
                        }
                    });
                return new CompositeDisposable(subscription, timer);
            });
        }
    }
}
