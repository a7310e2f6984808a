using System;

namespace LinqWrap
{
	// The few Linq calls the scripts make, on arrays.
	public static class ArrayLinq
	{
		public static T FirstOrDefault<T>(this T[] array)
		{
			return array.Length > 0 ? array[0] : default(T);
		}

		public static T LastOrDefault<T>(this T[] array)
		{
			return array.Length > 0 ? array[array.Length - 1] : default(T);
		}

		public static T First<T>(this T[] array, Func<T, bool> predicate)
		{
			foreach (T item in array)
				if (predicate(item))
					return item;
			throw new InvalidOperationException("No element matches the condition.");
		}
	}
}
