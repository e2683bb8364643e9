/*
 * Living object with a one-shot fellAsleep stream and disposables to release when asleep.
 */
using System;

public interface ILiving : ILivingState
  {
    IOnceEmptyStream fellAsleep { get; }

    void DisposeWhenAsleep(IDisposable disposable);
  }
