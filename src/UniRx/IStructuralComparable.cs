/*
 * Compares this object with another using an IComparer supplied by the caller.
 */
using System.Collections;

namespace UniRx
{
    public interface IStructuralComparable
    {
        int CompareTo(object other, IComparer comparer);
    }
}
