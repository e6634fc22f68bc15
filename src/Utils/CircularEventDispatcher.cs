/*
 * Keeps listeners in fixed slot arrays that are searched circularly, so additions after removals
 * fill freed slots without shifting any entry. Each slot has a parallel occupied flag, a stored
 * hash code and the dispatchIteration at which it was filled. Dispatching is left to subclasses
 * through dispatchToListeners, which can read those arrays. When no slot is free the arrays grow
 * by growthStepSize, and the new listener takes the first new slot.
 */
using System;
using UnityEngine;

namespace Utils
{
    public abstract class CircularEventDispatcher<T> where  T : class
    {
        private int numListeners;
        protected uint dispatchIteration;
        protected T[] listeners;
        protected bool[] isOccupied;
        private int[] hashCodes;
        protected uint[] addedOnDispatchIteration;
        /// <summary>
        /// Where the next free-slot search starts; moving it past each filled slot spreads
        /// additions around the arrays instead of always refilling from zero.
        /// </summary>
        private int nextFreeIndex;
        protected int capacity;
        private int growthStepSize;

        public int NumListeners
        {
            get
            {
                return numListeners;
            }
        }

        public CircularEventDispatcher(int capacity, int growthStepSize)
        {
            this.capacity = capacity;
            this.growthStepSize = growthStepSize;
            listeners = new T[capacity];
            isOccupied = new bool[capacity];
            hashCodes = new int[capacity];
            addedOnDispatchIteration = new uint[capacity];
        }

        public void AddUniqueListener(T listener)
        {
            // Listeners are matched by GetHashCode alone, so distinct objects with equal hash
            // codes count as the same listener here and in RemoveListener.
            int hash = listener.GetHashCode();
            var loopCount = 0;
            var emptyIndex = -1;
            var index = nextFreeIndex;
            // Every slot is scanned once, wrapping from nextFreeIndex, because a duplicate may sit
            // anywhere; the first free slot met is remembered while the scan continues.
            while(loopCount < capacity)
            {
                if (index == capacity)
                {
                    index = 0;   
                }
                if (hashCodes[index] == hash)
                {
                    throw new Exception("Listener already exists in collection");
                }
                if (emptyIndex == -1 && !isOccupied[index])
                {
                    emptyIndex = index;
                }
                ++index;
                ++loopCount;
            }
            if (emptyIndex == -1)
            {
                // grow returns the old capacity, which is the first new slot; growthStepSize must
                // be positive for that slot to exist.
                emptyIndex = grow();
            }
            nextFreeIndex = emptyIndex + 1;
            listeners[emptyIndex] = listener;
            isOccupied[emptyIndex] = true;
            hashCodes[emptyIndex] = hash;
            addedOnDispatchIteration[emptyIndex] = dispatchIteration;
            ++numListeners;
        }
        
        public void AddListener(T listener)
        {
            var loopCount = 0;
            var index = -1;
            // Unlike AddUniqueListener, this stops at the first free slot and does no duplicate
            // check, so one listener can fill several slots. Example: capacity 4 with every slot
            // full runs the loop four times, then grow gives index 4 and nextFreeIndex 5.
            while(loopCount < capacity)
            {
                if (nextFreeIndex == capacity)
                {
                    nextFreeIndex = 0;   
                }
                if (!isOccupied[nextFreeIndex])
                {
                    index = nextFreeIndex;
                    ++nextFreeIndex;
                    break;
                }
                ++nextFreeIndex;
                ++loopCount;
            }
            if (index == -1)
            {
                index = grow();
                nextFreeIndex = index + 1;
            }
            listeners[index] = listener;
            isOccupied[index] = true;
            hashCodes[index] = listener.GetHashCode();
            addedOnDispatchIteration[index] = dispatchIteration;
            ++numListeners;
        }

        private int grow()
        {
            int newCapacity = capacity + growthStepSize;
            Debug.Log("Growing to " + newCapacity);
            T[] biggerListeners = new T[newCapacity];
            bool[] biggerIsOccupied = new bool[newCapacity];
            int[] biggerHashCodes = new int[newCapacity];
            uint[] biggerAddedOnDispatchIteration = new uint[newCapacity];
            // Copying slot by slot keeps every listener at its old index.
            for (int i = 0; i < capacity; ++i)
            {
                biggerListeners[i] = listeners[i];
                biggerIsOccupied[i] = isOccupied[i];
                biggerHashCodes[i] = hashCodes[i];
                biggerAddedOnDispatchIteration[i] = addedOnDispatchIteration[i];
            }
            int emptyIndex = capacity;
            listeners = biggerListeners;
            isOccupied = biggerIsOccupied;
            hashCodes = biggerHashCodes;
            addedOnDispatchIteration = biggerAddedOnDispatchIteration;
            capacity = newCapacity;
            return emptyIndex;
        }

        public void RemoveListener(T listener)
        {
            var hash = listener.GetHashCode();
            // Only the first slot whose hash matches is cleared, so a listener added several times
            // needs as many calls; an absent one changes nothing. nextFreeIndex is not moved, and
            // the freed slot is reused when a later scan reaches it.
            for (int i = 0; i < capacity; ++i)
            {
                if(hashCodes[i] == hash)
                {
                    listeners[i] = null;
                    isOccupied[i] = false;
                    // Resetting the stored hash stops the empty slot from matching this listener
                    // in later duplicate checks or removals.
                    hashCodes[i] = 0;
                    --numListeners;
                    return;
                }
            }
        }

        protected abstract void dispatchToListeners();
    }
}
