using System;

namespace Helper
{
    /// <summary>
    /// TValue needs a parameterless constructor so a missing key can get a fresh instance.
    /// </summary>
    internal class CollectionMap<TKey, TValue> : ThreadSafeDictionary<TKey, TValue> where TValue : new()
    {
        /// <summary>
        /// Try to add a Default value of TValue. If TKey does not exist then add
        /// new value within TValue Type associated with the key
        /// </summary>
        /// <param name="key"></param>
        /// <returns>
        /// True if added else false
        /// </returns>
        public bool TryAddDefault (TKey key)
        {
            // The check and the add run as one step under the lock; of two callers with the same
            // key, only one gets true.
            lock (_impl)
            {
                if (!_impl.ContainsKey(key))
                {
                    _impl.Add(key, new TValue( ));
                    return true;
                }
                return false;
            }
        }
    }
}
