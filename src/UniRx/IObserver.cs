/*
 * Receiver of a sequence: values through OnNext, ending via OnError or OnCompleted.
 */
using System;

namespace UniRx
{
	public interface IObserver<T>
	{
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
	}
}
