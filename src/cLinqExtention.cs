/*
 * Adds ForEach and FindIndex extensions that work on any IEnumerable<T>, not only on List<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
///////////////////////// [Samurai] Extentions /////////////////////////
//■[cLinqExtention]
//   Linq
////////////////////////////////////////////////////////////////////////

//------------------------------------------------------------
//------------------ [public] static methods -----------------
//------------------------------------------------------------
/// <summary>
/// リスト型のためのLinq拡張
/// </summary>
public static class cLinqExtention
{
	//------- [Linq : Extention Methods]
	public static void ForEach<T>(this IEnumerable<T> items, System.Action<T> action)
	{
		foreach(var item in items) {
			action(item);
		}
	}
	public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
	{
		// Counts items in enumeration order and returns the zero-based position of the first
		// match, or -1 if nothing matches or the sequence is empty; e.g. {3,5,7} with x==5 gives
		// 1.
		int index=0;
		foreach(var item in items) {
			if(predicate(item)) {
				return index;
			}
			index++;
		}
		return -1;
	}
}
