/*
 * Receives progress values of type T through a single Report method.
 */
using System;

namespace UniRx
{
    public interface IProgress<T>
    {
        void Report(T value);
    }
}
