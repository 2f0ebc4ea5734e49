using System.Collections.Generic;

namespace Helper
{
    /// <summary>
    /// Dictionary whose callers lock the inner dictionary around each compound operation.
    /// </summary>
    internal class ThreadSafeDictionary<TKey, TValue>
    {
        protected readonly Dictionary<TKey, TValue> _impl = new Dictionary<TKey, TValue>();

        public bool ContainsKey(TKey key)
        {
            lock (_impl)
            {
                return _impl.ContainsKey(key);
            }
        }

        public void Add(TKey key, TValue value)
        {
            lock (_impl)
            {
                _impl.Add(key, value);
            }
        }
    }
}
