/// <summary>
/// Read-only view of whether an object is alive.
/// </summary>
public interface ILivingState 
  {
    bool isAlive { get; }
  }
