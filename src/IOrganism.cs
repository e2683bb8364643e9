/// <summary>
/// Organism lifecycle contract: Setup takes a carrier and a root, WakeUp, Spread and ToSleep are
/// separate steps, and silentDeath is a settable flag.
/// </summary>
public interface IOrganism : ILiving
	{
		void Setup(IOrganism carrier, IRoot root);

		void WakeUp();

		void Spread();

		void ToSleep();

		bool silentDeath { get; set; }
	}
