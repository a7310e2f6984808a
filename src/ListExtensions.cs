/*
 * Utility extensions for lists: shuffle, resize, random pick and removal, membership tests,
 * dictionary conversion, duplicate removal and adding a random share of another collection. Random
 * choices use UnityEngine.Random.
 */
using System.Linq;
using UnityEngine;
public static class ListExtensions {
	
	/// <summary>
	/// In-place Fisher-Yates shuffle that returns the same list.
	/// </summary>
	public static System.Collections.Generic.IList<T> 
		Shuffle<T>(this System.Collections.Generic.IList<T> list) {  
		int n = list.Count;  
		while (n > 1) {
			n--;
			// The integer Random.Range excludes its maximum, so n + 1 lets the element swap with
			// itself.
			int k = Random.Range(0, n + 1);  
			T value = list[k];  
			list[k] = list[n];  
			list[n] = value;  
		}
		return list;
	}

	public static void 
		Resize<T>(this System.Collections.Generic.List<T> list, int sz, T c) {
		int cur = list.Count;
		if(sz < cur) 
			list.RemoveRange(sz, cur - sz);
		else if(sz > cur) {
			if(sz > list.Capacity)//this bit is purely an optimisation, to avoid multiple automatic capacity changes.
				list.Capacity = sz;
			// Every added slot holds the same c, so for a reference type they all share one
			// object.
			list.AddRange(System.Linq.Enumerable.Repeat(c, sz - cur));
		}
	}
	public static void 
		Resize<T>(this System.Collections.Generic.List<T> list, int sz) where T : new() {
		// Builds a single new T for all added slots.
		Resize(list, sz, new T());
	}

	public static T GetRandom<T>(this System.Collections.Generic.IList<T> list) {
		// An empty list gives Random.Range(0, 0) = 0, and indexing 0 throws.
		return list[Random.Range(0, list.Count)];
	}

	public static T PopRandom<T> (this System.Collections.Generic.IList<T> list) {
		T element = list [Random.Range (0, list.Count)];
		// Remove deletes the first equal element, which for duplicates may be an earlier copy.
		list.Remove (element);
		return element;
	}

	/// <summary>
	/// True if any one of the items is present.
	/// </summary>
	public static bool Contains<T>(this System.Collections.Generic.IList<T> list, params T[] items) {
		foreach (T item in items) {
			if (list.Contains (item)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// An empty items array returns true.
	/// </summary>
	public static bool ContainsAll<T>(this System.Collections.Generic.IList<T> list, params T[] items) {
		foreach (T item in items) {
			if (!list.Contains (item)) {
				return false;
			}
		}
		return true;
	}
	
	public static System.Collections.Generic.Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<TKey, TValue>> self) {
		var dict = new System.Collections.Generic.Dictionary<TKey, TValue>();
		// A duplicate key makes Dictionary.Add throw.
		foreach(var pair in self)
			dict.Add(pair.Key, pair.Value);
		return dict;
	}
	
	public static int LastIndex (this System.Collections.IList list) {
		// An empty list gives -1.
		return list.Count - 1;
	}

	public static int UniqueCount<T>(this System.Collections.Generic.IList<T> self) {
		return self.RemoveDuplicates ().Count;
	}

	/// <summary>
	/// Returns a new list keeping each value's first occurrence in order, using Equals; cost grows
	/// with the square of the count.
	/// </summary>
	public static System.Collections.Generic.IList<T> RemoveDuplicates<T>(this System.Collections.Generic.IList<T> self) { 
		System.Collections.Generic.List<T> newList = new System.Collections.Generic.List<T>();
		foreach (T entry in self) {
			if (!newList.Contains (entry)) {
				newList.Add (entry);
			}
		}
		return newList;
	}

	public static void AddRangePercent<T>(this System.Collections.Generic.IList<T> self, System.Collections.Generic.IEnumerable<T> collection, float ratio) {
		// The count is rounded, capped at the collection size and raised to at least 1: with 10
		// elements, ratio 0.3 gives 3, 0.01 gives 1 and 2 gives 10.
		int elementNumberToAdd = Mathf.Max (Mathf.Min (Mathf.RoundToInt (collection.Count () * ratio), collection.Count ()), 1);
		// Elements are popped from a copy, so none is picked twice and the source is untouched.
		System.Collections.Generic.List<T> enumerable = collection.Select (e => e).ToList ();
		for (int i = 0; i < elementNumberToAdd; i++) {
			self.Add (enumerable.PopRandom ());
		}
	}

}
