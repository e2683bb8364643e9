/*
 * Typed cell exposing its current value plus Bind and ListenUpdates, each returning an
 * IDisposable.
 */
using System;

public interface ICell<T> : ICell
  {
    IDisposable Bind(Action<T> action, Priority p = Priority.Normal);

    IDisposable ListenUpdates(Action<T> reaction, Priority p = Priority.Normal);

    T value { get; }
  }
