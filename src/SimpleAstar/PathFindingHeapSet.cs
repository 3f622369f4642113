/*
 * Array-backed binary heap whose items store their own slot in HeapIndex, so an item whose
 * priority changes can be sifted from where it sits. The item that CompareTo ranks highest sits at
 * index 0, and the array capacity is fixed at construction.
 */
using System;

namespace SimpleAstar
{
    public class HeapItem<T> : IComparable<T>
    {
        public int HeapIndex;

        /// <summary>
        /// Returning 0 makes all items equal, so the heap never reorders unless a subclass
        /// overrides this.
        /// </summary>
        public virtual int CompareTo(T other)
        {
            return 0;
        }
    }

    public class MaxHeap<T> where T : HeapItem<T>
    {
        public T[] Items;
        /// <summary>
        /// Items occupy slots 0 to Count - 1; slots past that can still hold references left by
        /// RemoveFirst.
        /// </summary>
        public int Count;


        public MaxHeap(int maxSize)
        {
            Items = new T[maxSize];
        }

        /// <summary>
        /// Adding beyond the capacity given to the constructor throws, because the array never
        /// grows.
        /// </summary>
        public void Add(T item)
        {
            //为指针赋值
            item.HeapIndex = Count;
            //将指针添加的数组中
            Items[Count] = item;

            SortUp(item);
            Count++;
        }

        /// <summary>
        /// On an empty heap, Count becomes -1 and the slot lookup throws.
        /// </summary>
        public T RemoveFirst()
        {
            T needRemoved = Items[0];
            Count--;
            Items[0] = Items[Count];
            Items[0].HeapIndex = 0;

            SortDown(Items[0]);
            return needRemoved;
        }

        public bool Contains(T item)
        {
            // Checks only the slot named by the item's own HeapIndex.
            return object.Equals(Items[item.HeapIndex], item);
        }


        public void SortUp(T item)
        {
            // The children of slot i are at 2i + 1 and 2i + 2, and its parent is at (i - 1) / 2,
            // which is 0 for the root.
            int parentIndex = (item.HeapIndex - 1) / 2;

            while (true)
            {
                T parentItem = Items[parentIndex];
                int compare = item.CompareTo(parentItem);
                if (compare > 0)
                {
                    Swap(item, parentItem);
                }
                else
                {
                    break;
                }
                parentIndex = (item.HeapIndex - 1) / 2;
            }
        }

        public void SortDown(T item)
        {
            while (true)
            {
                int childIndex1 = item.HeapIndex * 2 + 1;
                int childIndex2 = item.HeapIndex * 2 + 2;
                int swapIndex = 0;

                if (childIndex1 < Count)
                {
                    swapIndex = childIndex1;

                    if (childIndex2 < Count)
                    {
                        // Sinks toward whichever child CompareTo ranks higher.
                        if (Items[childIndex1].CompareTo(Items[childIndex2]) < 0)
                        {
                            swapIndex = childIndex2;
                        }
                    }

                    if (item.CompareTo(Items[swapIndex]) < 0)
                    {
                        Swap(item, Items[swapIndex]);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
        }

        private void Swap(T itemA, T itemB)
        {
            Items[itemA.HeapIndex] = itemB;
            Items[itemB.HeapIndex] = itemA;

            // Array slots and HeapIndex values are swapped together, so each item's HeapIndex
            // keeps matching its slot.
            int temp = itemA.HeapIndex;

            itemA.HeapIndex = itemB.HeapIndex;
            itemB.HeapIndex = temp;
        }
    }
}
