/*
 * Creates at most one component of each requested type on this object and caches it under the
 * type's full name. Later GetRequest calls return that same instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore.Common {
	public class RequestPool : MonoBehaviour {
		private Dictionary<string,MonoBehaviour> request_pool=new Dictionary<string, MonoBehaviour>();
		
		public T GetRequest<T>() where T : MonoBehaviour{
			if (request_pool != null) {
				string key=typeof(T).FullName; 
				if (request_pool.ContainsKey(key)) {	
					return request_pool[key] as T;
				}
				T script=this.gameObject.AddComponent<T>();
				request_pool.Add(key,script);
				return script;
			} 
			return null;
		}
		
	}
}
