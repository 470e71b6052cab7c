using System.Collections.Generic;
using ElriRen;

namespace Astar
{
    /// <summary>
    /// What a SortedNodeList needs from its entries: the sort key F and the maze cell.
    /// </summary>
    public interface INode
    {
        int F { get; }
        Node GetCurrentNode { get; }
    }

    /// <summary>
    /// Search nodes kept in ascending F. Add appends without sorting (the start node goes into an
    /// empty list); the other calls find their place by halving.
    /// </summary>
    public class SortedNodeList<T> : List<T> where T : INode
    {
        /// <summary>
        /// Inserts after the entries of equal F, so ties come out in the order they came in.
        /// </summary>
        public void AddDichotomic(T node)
        {
            int low = 0;
            int high = Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (this[middle].F <= node.F)
                    low = middle + 1;
                else
                    high = middle;
            }
            Insert(low, node);
        }

        /// <summary>
        /// Removes and returns the entry with the smallest F.
        /// </summary>
        public T RemoveFirst()
        {
            T first = this[0];
            RemoveAt(0);
            return first;
        }

        /// <summary>
        /// True when an entry for the same maze cell is in the list. Only entries of equal F can
        /// be on that cell, so the first of them is found by halving and their run is scanned.
        /// </summary>
        public bool ContainsDichotomic(T node)
        {
            int low = 0;
            int high = Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (this[middle].F < node.F)
                    low = middle + 1;
                else
                    high = middle;
            }
            for (int i = low; i < Count && this[i].F == node.F; i++)
            {
                if (this[i].GetCurrentNode == node.GetCurrentNode)
                    return true;
            }
            return false;
        }
    }
}
