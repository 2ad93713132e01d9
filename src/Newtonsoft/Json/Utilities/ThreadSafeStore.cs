/*
 * Caches one value per key, computed on first request by the creator delegate. Reads take no lock.
 * Writes take the lock and swap in a fresh copy of the dictionary, so a reader never sees a
 * dictionary while it is being changed. The creator runs outside the lock, so two threads may
 * compute the same key; the value stored first is the one every caller receives.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
	internal class ThreadSafeStore<TKey, TValue>
	{
		private Dictionary<TKey, TValue> _store;
		private readonly object _lock = new object();
		private readonly Func<TKey, TValue> _creator;

		public ThreadSafeStore(Func<TKey, TValue> creator)
		{
			if (creator == null)
				throw new ArgumentNullException("creator");

			_creator = creator;
		}

		public TValue Get(TKey key)
		{
			if (_store == null)
				return AddValue(key);

			TValue value;
			if (!_store.TryGetValue(key, out value))
				return AddValue(key);

			return value;
		}

		private TValue AddValue(TKey key)
		{
			var value = _creator(key);

			lock (_lock)
			{
				if (_store == null)
				{
					_store = new Dictionary<TKey, TValue>();
					_store[key] = value;
				}
				else
				{
					// double check locking
					TValue checkValue;
					// If another thread stored this key first, its value is returned and the value
					// just computed is discarded.
					if (_store.TryGetValue(key, out checkValue))
						return checkValue;

					// Copy on write
					var newStore = new Dictionary<TKey, TValue>(_store);
					newStore[key] = value;

					_store = newStore;
				}

				return value;
			}
		}
	}
}
