/*
 * A pool for each type T in a static list. FromPool returns the first instance not marked by Lock,
 * or creates and stores a new one. Unlock clears the mark.
 */
namespace GameCore.Data
{
	using System.Collections.Generic;

	public class PoolObject<T> where T : PoolObject<T>, new()
	{
		static List<T> pool = new List<T>();
		bool inUse;

		public static T FromPool()
		{
			var count = pool.Count;
			for (var i = 0; i < count; i++)
			{
				var obj = pool[i];
				if (!obj.inUse)
				{
					return obj;
				}
			}
			var result = new T();
			pool.Add(result);
			return result;
		}

		public void Lock()
		{
			inUse = true;
		}
		public void Unlock()
		{
			inUse = false;
		}
	}
}
