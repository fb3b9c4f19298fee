/*
 * Priority queue over a SortedList whose keys are pairs of priority and serial number.
 * PairComparer orders by priority ascending, then by serial, so a lower priority number comes out
 * first and equal priorities come out in insertion order. Dequeue, Front and Item index the sorted
 * values and return default(T) when the index is out of range, and Reinsert moves an item to the
 * back of its new priority group.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 具有優先權的佇列
/// </summary>
class PriorityQueue<T>
{
    /// <summary>
    /// Keys are unique because every Enqueue uses a new serial number, so SortedList.Add meets no
    /// duplicate key.
    /// </summary>
    private SortedList<Pair<int>, T> _list;

    /// <summary>
    /// 因為對同優先權的項目，用
    /// 加入時間決定其先後順了
    /// 所以用一個流水號記錄
    /// </summary>
    private int serialNumber;

    /// <summary>
    /// Createes new list
    /// </summary>
    public PriorityQueue()
    {
        serialNumber = 1;
        _list = new SortedList<Pair<int>, T>(new PairComparer<int>());
    }

    /// <summary>
    /// The finalizer only empties the list; it holds no unmanaged resources.
    /// </summary>
    ~PriorityQueue()
    {
        Clear();
    }

    /// <summary>
    /// Adds the item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="priority">The priority.</param>
    public void Enqueue(T item, int priority)
    {
        // For example Enqueue(a,1), Enqueue(b,0), Enqueue(c,1) give the keys (1,1), (0,2) and
        // (1,3), and the order b, a, c.
        _list.Add(new Pair<int>(priority, serialNumber), item);
        serialNumber++;
    }

    /// <summary>
    /// Removes the front.
    /// </summary>
    /// <returns></returns>
    public T Dequeue()
    {
        if (_list.Count == 0)
        {
            // An empty queue yields default(T), which is null for reference types.
            return default(T);
        }

        T result = _list.Values[0];
        _list.RemoveAt (0);
        return result;
    }

    /// <summary>
    /// Removes the specified item.
    /// </summary>
    /// <param name="specificValue">The item.</param>
    public T Dequeue(T specificValue)
    {
        // IndexOfValue scans linearly with default equality and returns the first match, or -1
        // when there is none.
        int idx = _list.IndexOfValue(specificValue);

        if (idx >= _list.Count || idx < 0)
        {
            return default(T);
        }

        T result = _list.Values[idx];
        _list.RemoveAt(idx);
        return result;

    }

    public T Front
    {
        get
        {
            try
            {
                if (_list.Count == 0)
                {
                    return default(T);
                }

                return _list.Values[0];
            }
            catch
            {
                return default(T);
            }

        }
    }

    public T Item(int index)
    {
        if (index >= _list.Count || index < 0)
        {
            return default(T);
        }

        return _list.Values[index];
    }

    public void Reinsert(T specificValue, int priority)
    {
        int index = _list.IndexOfValue(specificValue);

        if (index >= _list.Count || index < 0)
        {
            return;
        }

        T tmp = _list.Values[index];
        _list.RemoveAt(index);

        // Enqueue gives the item a new serial, so it goes behind the existing items of that
        // priority.
        Enqueue(tmp, priority);

    }
    public Pair<int> GetKey(int index)
    {
        if (index >= _list.Count)
        {
            return null;
        }

        return _list.Keys[index];
    }
    public int Count
    {
        get
        {
            return _list.Count;
        }
    }

    public void Clear()
    {
        if (_list != null)
        {
            _list.Clear();
        }
    }
}

public class Pair<T>
{
    public Pair(T first, T second)
    {
        First = first;
        Second = second;
    }
    public T First { get; set; }
    public T Second { get; private set; }

    public override int GetHashCode()
    {
        // XOR of both parts, consistent with Equals, which compares both parts.
        return First.GetHashCode() ^ Second.GetHashCode();
    }

    public override bool Equals(object other)
    {
        Pair<T> pair = other as Pair<T>;
        if (pair == null)
        {
            return false;
        }
        return First.Equals(pair.First) && Second.Equals(pair.Second);
    }

}

class PairComparer<T> : IComparer<Pair<T>> where T : IComparable
{
    public int Compare(Pair<T> x, Pair<T> y)
    {
        if (x.First.CompareTo (y.First) < 0)
        {
            return -1;
        }
        else if (x.First.CompareTo(y.First) > 0)
        {
            return 1;
        }

        // Priorities are equal, so the serial number breaks the tie.
        return x.Second.CompareTo(y.Second);
    } 
     
}
