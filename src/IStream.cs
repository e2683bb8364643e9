/*
 * Stream whose Listen also accepts actions taking a T payload, beyond the payload-free overload.
 */
using System;

public interface IStream<T> : IEmptyStream
  {
    IDisposable Listen(Action<T> action, Priority priority = Priority.Normal);
  }
