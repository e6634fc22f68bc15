// Stand-in for UniRx (namespace UniRx): what UniRx adds on top of System.Reactive; ReplaySubject, CompositeDisposable and operators forward to System.Reactive, and Observable.Interval runs on simulated Unity time (frames).
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using RxObservable = System.Reactive.Linq.Observable;
using UnityEngine;

namespace UniRx
{
	public struct Unit {}

	public sealed class ReplaySubject<T> : IObservable<T>
	{
		readonly System.Reactive.Subjects.ReplaySubject<T> inner;

		public ReplaySubject(int bufferSize)
		{
			inner = new System.Reactive.Subjects.ReplaySubject<T>(bufferSize);
		}

		public void OnNext(T value) { inner.OnNext(value); }
		public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
	}

	public sealed class CompositeDisposable : IDisposable
	{
		readonly System.Reactive.Disposables.CompositeDisposable inner = new System.Reactive.Disposables.CompositeDisposable();

		public void Add(IDisposable item) { inner.Add(item); }
		public void Dispose() { inner.Dispose(); }
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}
	}

	public static class Observable
	{
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return RxObservable.Where(source, predicate);
		}

		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
		{
			return RxObservable.Select(source, selector);
		}

		public static IObservable<T> Take<T>(this IObservable<T> source, int count)
		{
			return RxObservable.Take(source, count);
		}

		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
		{
			return RxObservable.TakeUntil(source, other);
		}

		public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
		{
			return RxObservable.Select(source, _ => default(Unit));
		}

		// Emits 0, 1, 2... each time the period has passed in scaled game time, checked once a frame.
		public static IObservable<long> Interval(TimeSpan period)
		{
			return RxObservable.Create<long>(observer =>
			{
				var timer = new FrameTimer((float)period.TotalSeconds, observer);
				timer.Start();
				return Disposable.Create(timer.Stop);
			});
		}

		sealed class FrameTimer
		{
			static readonly List<FrameTimer> running = new List<FrameTimer>();

			readonly float period;
			readonly IObserver<long> observer;
			float elapsed;
			long count;

			static FrameTimer()
			{
				Engine.Resetting += () =>
				{
					foreach (var t in running.ToArray())
					{
						t.Stop();
					}
				};
			}

			public FrameTimer(float period, IObserver<long> observer)
			{
				this.period = period;
				this.observer = observer;
			}

			public void Start()
			{
				running.Add(this);
				Engine.Updating += tick;
			}

			public void Stop()
			{
				running.Remove(this);
				Engine.Updating -= tick;
			}

			void tick()
			{
				elapsed += Time.deltaTime;
				if (elapsed >= period)
				{
					elapsed -= period;
					try
					{
						observer.OnNext(count++);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}
	}
}
