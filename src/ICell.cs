/*
 * Untyped observable: OnChanged registers an action at a Priority (Normal by default) and returns
 * an IDisposable.
 */
using System;

public interface ICell
  {
    IDisposable OnChanged(Action action, Priority p = Priority.Normal);
  }
