using System;
using System.Collections.Generic;

/// <summary>
/// Holds connections until Dispose disconnects them all. It stays usable: connections collected
/// afterwards wait for the next Dispose.
/// </summary>
public class ConnectionCollector : IConnectionCollector, IDisposable
{
	private readonly List<IDisposable> connections = new List<IDisposable>();

	public void Collect(IDisposable connection)
	{
		connections.Add(connection);
	}

	public void Dispose()
	{
		var held = connections.ToArray();
		connections.Clear();
		foreach (var connection in held)
			connection.Dispose();
	}
}
