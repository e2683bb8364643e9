/*
 * Accepts IDisposable connections, such as those returned by cell and stream subscriptions.
 */
using System;

public interface IConnectionCollector
  {
    void Collect(IDisposable connection);
  }
