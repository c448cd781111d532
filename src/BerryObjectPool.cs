/*
 * Keeps one process-wide registry of HObjectPool instances keyed by name, stored as object so that
 * pools of different element types share one static dictionary. CreateObjectPool and
 * GetAndCreateObjectPool add a pool only when the name is absent. GetObjectPool returns null when
 * the name is missing or when the stored pool was made with another type argument, because of the
 * as cast. The destroy methods only drop registry entries and leave pooled objects untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class BerryObjectPool {

	private static Dictionary<string,object> objectPoolMap = new Dictionary<string, object> ();
	public BerryObjectPool() {
		
	}

	public static HObjectPool<T> CreateObjectPool<T>(String poolName) {
		HObjectPool<T> pool = null;
		if (!objectPoolMap.ContainsKey (poolName)) {
			pool = new HObjectPool<T> ();
			objectPoolMap.Add (poolName, pool);
		} else {
			// An existing name returns the registered pool, so calling this twice with the same
			// name gives back one shared pool.
			pool = GetObjectPool<T>(poolName);
		}
		return pool;
	}

	public static HObjectPool<T> GetObjectPool<T>(String poolName) {
		HObjectPool<T> pool = null;
		if (objectPoolMap.ContainsKey (poolName)) {
			pool = objectPoolMap [poolName] as HObjectPool<T>;
		}
		return pool;
	}


	public static HObjectPool<T> GetAndCreateObjectPool<T>(String poolName){
		HObjectPool<T> pool = null;
		if (objectPoolMap.ContainsKey (poolName)) {
			pool = objectPoolMap [poolName] as HObjectPool<T>;
		} else {
			pool = CreateObjectPool<T> (poolName);
		}
		return pool;
	}

	public static bool HasObjectPool(String poolName){
		return objectPoolMap.ContainsKey (poolName);
	}

	public static void DestroyObjectPool(String poolName) {
		if (objectPoolMap.ContainsKey (poolName)) {
			objectPoolMap.Remove (poolName);
		}
	}
     
	public static void DestroyAllObjectPool() {
		objectPoolMap.Clear ();
	}

}
