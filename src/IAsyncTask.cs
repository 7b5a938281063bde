/*
 * Describes an asynchronous operation through its done flag and error, plus a variant exposing a
 * typed result.
 */
using System;

public interface IAsyncTask
{
    bool isDone { get; }

    Exception error { get; }
}

public interface IAsyncTask<TResult> : IAsyncTask
{
    TResult result { get; }
}
