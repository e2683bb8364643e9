/*
 * Payload-free stream: Listen registers an action at a priority and returns an IDisposable.
 */
using System;

public interface IEmptyStream
  {
    IDisposable Listen(Action action, Priority p = Priority.Normal);
  }
