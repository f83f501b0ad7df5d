using System;
using System.Collections.Generic;

namespace GarvaNo
{
    /// <summary>
    /// Keeps stored items to hand them out again instead of creating new ones.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> storedItems;
        private readonly Action<T> resetItem;

        /// <param name="initialSize">Room for this many stored items before the pool grows; no
        /// item is created in advance.</param>
        /// <param name="resetItem">Called on a stored item when it is handed out again.</param>
        public ObjectPool(int initialSize, Action<T> resetItem)
        {
            this.storedItems = new Stack<T>(initialSize);
            this.resetItem = resetItem;
        }

        /// <summary>
        /// A stored item, reset, or a new one when none is stored.
        /// </summary>
        public T New()
        {
            if (storedItems.Count > 0)
            {
                T item = storedItems.Pop();
                resetItem(item);
                return item;
            }
            return new T();
        }

        public void Store(T item)
        {
            storedItems.Push(item);
        }
    }
}
