/*
 * Generic reuse queue that hands objects out in first-in, first-out order. When the queue is
 * empty, GetObject and GetGameObject build a new instance through Activator.CreateInstance, which
 * needs a public parameterless constructor on T. Optional callbacks run after every get and every
 * recycle, and each setter replaces the previous callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HObjectPool<T>{
	private Action<T> onRecyleEvent;
	private Action<T> onGetEvent;
	private int max = 5;
	private int min = 2;
	private Queue<T> pool = new Queue<T>();

	public HObjectPool() {

	}

	public void SetMaxObjectNum(int max) {
		this.max = max;
	}

	public void SetMinObejctNum(int min) {
		this.min = min;
	}

	/// <summary>
	/// Enqueues without a null check and without firing the recycle callback, so it suits
	/// prefilling the pool.
	/// </summary>
	public void PutObject(T obj) {
		this.pool.Enqueue (obj);
	}


	/// <summary>
	/// A null argument is not queued, but the recycle callback still runs and receives that null.
	/// </summary>
	public void RecycleObject(T obj) {
		if (obj != null) {
			this.pool.Enqueue (obj);
		}
		if (onRecyleEvent != null) {
			onRecyleEvent (obj);
		}
	}

	public T GetObject() {
		T obj = default(T);
		if (HasNext ()) {
			obj = pool.Dequeue ();
		} else {
			obj = (T)Activator.CreateInstance (typeof(T));
		}
		if (onGetEvent != null) {
			onGetEvent (obj);
		}
		return obj;
	}

	/// <summary>
	/// Same steps as GetObject: it dequeues first and only constructs when the queue is empty.
	/// </summary>
	public T GetGameObject() {
		T obj = default(T);
		if (HasNext ()) {
			obj = pool.Dequeue ();
		} else {
			obj =  (T)Activator.CreateInstance (typeof(T));
		}
		if (onGetEvent != null) {
			onGetEvent (obj);
		}
		return obj;
	}

	public bool HasNext() {
		bool next = true;
		if (pool.Count <= 0) {
			next = false;
		}
		return next;
	}

	public T[] GetAllUnuseObjects () {
		return pool.ToArray ();
	}

	public void SetOnRecycleEvent(Action<T> onRecyle) {
		this.onRecyleEvent = onRecyle;
	}

	public void SetOnGetEvent(Action<T> onGet) {
		this.onGetEvent = onGet;
	}

	public void ClearPool() {
		this.pool.Clear ();
	}
}
