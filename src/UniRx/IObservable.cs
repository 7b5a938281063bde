/*
 * Push source whose Subscribe attaches an observer and returns an IDisposable.
 */
using System;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }
}
