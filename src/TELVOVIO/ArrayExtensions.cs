/*
 * Extension helpers for arrays and lists: null-or-empty checks, thin wrappers over the static
 * Array search methods, and joining items into a string. They also grow, shrink and rotate arrays,
 * and compare arrays element by element. Methods taking a ref array replace the caller's array
 * with a new one rather than changing its length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO
{
	public static class ArrayExtensions
	{
		public static bool IsNullOrEmpty(this Array _this)
		{
			return _this == null || _this.Length == 0;
		}

		public static bool IsNullOrEmpty<T>(this List<T> _this)
		{
			return _this == null || _this.Count == 0;
		}

		public static int IndexOf(this Array _this, object _value)
		{
			return Array.IndexOf(_this, _value);
		}

		public static int IndexOf(this Array _this, object _value, int _startIndex)
		{
			return Array.IndexOf(_this, _value, _startIndex);
		}

		public static int IndexOf(this Array _this, object _value, int _startIndex, int _count)
		{
			return Array.IndexOf(_this, _value, _startIndex, _count);
		}

		public static int IndexOf<T>(this T[] _this, T _value)
		{
			return Array.IndexOf(_this, _value);
		}

		public static int IndexOf<T>(this T[] _this, T _value, int _startIndex)
		{
			return Array.IndexOf(_this, _value, _startIndex);
		}

		public static int IndexOf<T>(this T[] _this, T _value, int _startIndex, int _count)
		{
			return Array.IndexOf(_this, _value, _startIndex, _count);
		}
	

		public static bool Contains(this Array _this, object _value)
		{
			return Array.IndexOf(_this, _value) != -1;
		}

		public static bool Contains<T>(this T[] _this, T _value)
		{
			return Array.IndexOf(_this, _value) != -1;
		}
		
		public static T Find<T>(this T[] _this, Predicate<T> _match)
		{
			return Array.Find(_this, _match);
		}

		public static T[] FindAll<T>(this T[] _this, Predicate<T> _match)
		{
			return Array.FindAll(_this, _match);
		}

		public static int FindIndex<T>(this T[] _this, Predicate<T> _match)
		{
			return Array.FindIndex(_this, _match);
		}

		public static bool Exists<T>(this T[] _this, Predicate<T> _match)
		{
			return Array.Exists(_this, _match);
		}

		public static List<T> ToList<T>(this T[] _this)
		{
			return new List<T>(_this);
		}

		public static TOutput[] ConvertAll<TInput, TOutput>(this TInput[] _this, Converter<TInput, TOutput> _converter)
		{
			return Array.ConvertAll(_this, _converter);
		}

		/// <summary>
		/// Each call allocates a new array one element longer and copies into it, so adding n items
		/// one at a time copies O(n²) elements.
		/// </summary>
		public static void Add<T>(ref T[] _array, T _item)
		{
			Array.Resize(ref _array, _array.Length + 1);
			_array[_array.Length - 1] = _item;
		}

		/// <summary>
		/// Uniqueness is checked with Array.IndexOf, which uses the element type's default
		/// equality.
		/// </summary>
		public static void AddUnique<T>(ref T[] _array, T _item)
		{
			if (!_array.Contains(_item))
			{
				Array.Resize(ref _array, _array.Length + 1);
				_array[_array.Length - 1] = _item;
			}
		}

		public static void AddUnique<T>(this List<T> _this, T _item)
		{
			if (!_this.Contains(_item))
			{
				_this.Add(_item);
			}
		}

		/// <summary>
		/// Skips null items and appends the separator after each item, then cuts the final
		/// separator off. [1, null, 2] with "," gives "1,2," and then "1,2". An empty sequence
		/// gives "" because the cut length is clamped at 0. An empty separator becomes a newline.
		/// </summary>
		public static string ToString(this IEnumerable enumerable, string separator)
		{
			if (enumerable == null) throw new ArgumentException("source can not be null.");

			string result = string.Empty;

			if (string.IsNullOrEmpty(separator))
			{
				separator = Environment.NewLine;
			}

			if (enumerable != null)
			{
				foreach (object obj in enumerable)
				{
					if (obj != null)
					{
						result += obj.ToString();
						result += separator;
					}
				}
			}

			return result.Substring(0, Mathf.Max(0, result.Length - separator.Length));
		}

		public static string ToString(this Array _this, string separator)
		{
			if (_this == null) throw new ArgumentException("source can not be null.");

			string result = string.Empty;

			if (string.IsNullOrEmpty(separator))
			{
				separator = Environment.NewLine;
			}

			if (_this != null)
			{
				foreach (object obj in _this)
				{
					if (obj != null)
					{
						result += obj.ToString();
						result += separator;
					}
				}
			}

			return result.Substring(0, Mathf.Max(0, result.Length - separator.Length));
		}

		/// <summary>
		/// Rotates in place: [a, b, c] becomes [b, c, a]. An empty array throws on the first read.
		/// </summary>
		public static void ShiftLeft<T>(this T[] _array)
		{
			T t_buffer = _array[0];

			for (int i = 0; i < _array.Length - 1; i++)
			{
				_array[i] = _array[i + 1];
			}

			_array[_array.Length - 1] = t_buffer;
		}

		/// <summary>
		/// Rotates in place the other way: [a, b, c] becomes [c, a, b].
		/// </summary>
		public static void ShiftRight<T>(this T[] _array)
		{
			T t_buffer = _array[_array.Length - 1];

			for (int i = _array.Length - 1; i > 0; i--)
			{
				_array[i] = _array[i - 1];
			}

			_array[0] = t_buffer;
		}

		/// <summary>
		/// Compares only the first _length elements, so both arrays must hold at least that many.
		/// Arrays that differ after that point still count as equal.
		/// </summary>
		public static bool IsContentEqual<T>(T[] _a, T[] _b, int _length)
		{
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;

			for (int i = 0; i < _length; i++)
			{
				if (!comparer.Equals(_a[i], _b[i]))
				{
					return false;
				}
			}

			return true;
		}

		public static bool IsContentEqual(int[] _a, int[] _b, int _length)
		{
			for (int i = 0; i < _length; i++)
			{
				if (_a[i] != _b[i])
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Uses exact float equality with no tolerance.
		/// </summary>
		public static bool IsContentEqual(float[] _a, float[] _b, int _length)
		{
			for (int i = 0; i < _length; i++)
			{
				if (_a[i] != _b[i])
				{
					return false;
				}
			}

			return true;
		}

		// removes the values from a_index to the end
		public static void RemoveAtUntilTheEnd<T>(ref T[] _this, int a_index)
		{
			// Only an index from 1 to Length-1 shrinks the array to that length, and any other
			// index leaves it unchanged. A length-5 array with index 2 keeps its first two items.
			if (a_index > 0 && a_index < _this.Length)
			{
				Array.Resize(ref _this, a_index);
			}
		}

		// removes the values from a_index to the end
		public static void RemoveAtUntilTheEnd<T>(this List<T> a_this, int a_index)
		{
			// Here index 0 is accepted and empties the list, and out-of-range indices do nothing.
			if (a_index >= 0 && a_index < a_this.Count)
			{
				a_this.RemoveRange(a_index, a_this.Count - a_index);
			}
		}

		/// <summary>
		/// Throws on an empty array.
		/// </summary>
		public static T Last<T>(this T[] _this)
		{
			return _this[_this.Length - 1];
		}

		/// <summary>
		/// Counts matches in one pass: [1, 2, 3, 4] with an even test gives 2.
		/// </summary>
		public static int Count<T>(this T[] _this, Predicate<T> _match)
		{
			int t_count = 0;

			for (int t_i = 0, t_l = _this.Length; t_i < t_l; t_i++)
			{
				if (_match(_this[t_i]))
					t_count++;
			}

			return t_count;
		}

		public static void Remove<T>(ref T[] _array, T _item)
		{
			// Only the first equal item is removed. The caller always gets a new array, even when
			// the item is absent.
			List<T> t_list = new List<T>(_array);
			t_list.Remove(_item);

			_array = t_list.ToArray();
		}

		public static void RemoveAt<T>(ref T[] _array, int _index)
		{
			List<T> t_list = new List<T>(_array);
			// An out-of-range index throws from List.RemoveAt before the array is replaced.
			t_list.RemoveAt(_index);

			_array = t_list.ToArray();
		}
	}
}
