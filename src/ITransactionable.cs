/// <summary>
/// Receives a notice when a transaction iteration finishes, and an Unpack call with an int
/// priority.
/// </summary>
public interface ITransactionable
  {
    void TransactionIterationFinished();

    void Unpack(int priority);
  }
