/*
 * Reuses instances made by a subclass: Get hands out an inactive one, scanning circularly from
 * where the last search stopped, and calls instantiate only when every instance is active. Free
 * marks an instance inactive by looking up its index, then calls onFreed. onGet runs on every
 * instance returned, whether new or recycled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public abstract class ObjectPool<T>
    {
        protected List<T> instances = new List<T>();
        protected List<bool> isActive = new List<bool>();
        protected Dictionary<T, int> instanceToIndex = new Dictionary<T, int>();
        protected int currentIndex = 0;

        public T Get()
        {
            for (int i = 0; i < isActive.Count; ++i)
            {
                if(currentIndex == isActive.Count)
                {
                    currentIndex = 0;
                }
                if (!isActive[currentIndex])
                {
                    T recycledInstance = instances[currentIndex];
                    onGet(recycledInstance);
                    isActive[currentIndex] = true;
                    ++currentIndex;
                    return recycledInstance;
                }

                ++currentIndex;
            }
            // Reached only when all entries are active; grow adds the new instance already marked
            // active and resets currentIndex to 0.
            T newInstance = grow();
            onGet(newInstance);
            return newInstance;

        }

        private T grow()
        {
            T newInstance = instantiate();
            instances.Add(newInstance);
            instanceToIndex.Add(newInstance, instances.Count - 1);
            isActive.Add(true);
            currentIndex = 0;
            return newInstance;
        }

        public void Free(T instance)
        {
            // The dictionary indexer throws for an instance this pool never created.
            int index = instanceToIndex[instance];
            isActive[index] = false;
            onFreed(instance);
        }

        protected abstract void onGet(T instance);
        protected abstract T instantiate();
        protected abstract void onFreed(T instance);
    }
}
