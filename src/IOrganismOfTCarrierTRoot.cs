/// <summary>
/// Organism exposing its carrier and root as concrete types, covariant in both.
/// </summary>
public interface IOrganism<out TCarrier, out TRoot> : IOrganism
    where TCarrier : class, IOrganism
    where TRoot : class, IRoot
	{
		TCarrier carrier { get; }

		TRoot root { get; }
	}
