// Stand-in for StrangeIoC's signals: typed listener lists with AddListener, AddOnce, RemoveListener,
// RemoveAllListeners and Dispatch; the command binder hooks a dispatch through BaseSignal.Dispatched.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
	public abstract class BaseSignal
	{
		sealed class Entry
		{
			public Delegate callback;
			public bool once;
		}

		readonly List<Entry> listeners = new List<Entry>();

		// Raised at the end of every dispatch with the payload (the command binder runs its commands here).
		internal event Action<BaseSignal, object[]> Dispatched;

		// The declared payload types, in order.
		internal abstract Type[] PayloadTypes { get; }

		protected void AddCallback(Delegate callback, bool once)
		{
			if (callback == null || IndexOf(callback) >= 0)
				return;
			listeners.Add(new Entry { callback = callback, once = once });
		}

		protected void RemoveCallback(Delegate callback)
		{
			int i = IndexOf(callback);
			if (i >= 0)
				listeners.RemoveAt(i);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		// Listeners added during the dispatch wait for the next one; listeners removed during it are skipped.
		// The bound commands run after the listeners: a scene that hears the load signal still stands while
		// it does (Unity replaces it only at the next frame, here the load is synchronous).
		protected void Send(object[] payload, Action<Delegate> call)
		{
			Entry[] snapshot = listeners.ToArray();
			foreach (Entry entry in snapshot)
			{
				if (!listeners.Contains(entry))
					continue;
				if (entry.once)
					listeners.Remove(entry);
				call(entry.callback);
			}

			if (Dispatched != null)
				Dispatched(this, payload);
		}

		int IndexOf(Delegate callback)
		{
			for (int i = 0; i < listeners.Count; i++)
			{
				if (listeners[i].callback.Equals(callback))
					return i;
			}
			return -1;
		}
	}

	public class Signal : BaseSignal
	{
		internal override Type[] PayloadTypes { get { return Type.EmptyTypes; } }

		public void AddListener(Action callback) { AddCallback(callback, false); }
		public void AddOnce(Action callback) { AddCallback(callback, true); }
		public void RemoveListener(Action callback) { RemoveCallback(callback); }

		public void Dispatch()
		{
			Send(new object[0], d => ((Action)d)());
		}
	}

	public class Signal<T> : BaseSignal
	{
		internal override Type[] PayloadTypes { get { return new[] { typeof(T) }; } }

		public void AddListener(Action<T> callback) { AddCallback(callback, false); }
		public void AddOnce(Action<T> callback) { AddCallback(callback, true); }
		public void RemoveListener(Action<T> callback) { RemoveCallback(callback); }

		public void Dispatch(T type1)
		{
			Send(new object[] { type1 }, d => ((Action<T>)d)(type1));
		}
	}

	public class Signal<T, U> : BaseSignal
	{
		internal override Type[] PayloadTypes { get { return new[] { typeof(T), typeof(U) }; } }

		public void AddListener(Action<T, U> callback) { AddCallback(callback, false); }
		public void AddOnce(Action<T, U> callback) { AddCallback(callback, true); }
		public void RemoveListener(Action<T, U> callback) { RemoveCallback(callback); }

		public void Dispatch(T type1, U type2)
		{
			Send(new object[] { type1, type2 }, d => ((Action<T, U>)d)(type1, type2));
		}
	}
}
