// Stands in for UnityScript.Lang.Array, UnityScript's growable JavaScript-style array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IList
	{
		readonly ArrayList items = new ArrayList();

		public int length => items.Count;

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int Count => items.Count;
		public bool IsSynchronized => false;
		public object SyncRoot => items;
		public bool IsFixedSize => false;
		public bool IsReadOnly => false;

		public int Add(object value) { return items.Add(value); }

		public int push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public object Shift()
		{
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}

		public void Remove(object value) { items.Remove(value); }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public void Insert(int index, object value) { items.Insert(index, value); }
		public bool Contains(object value) { return items.Contains(value); }
		public int IndexOf(object value) { return items.IndexOf(value); }
		public void Clear() { items.Clear(); }

		public void Sort(Comparison<object> comparison) { items.Sort(Comparer<object>.Create(comparison)); }

		public Array Concat(ICollection values)
		{
			Array result = new Array();
			result.items.AddRange(items);
			result.items.AddRange(values);
			return result;
		}

		public void CopyTo(System.Array array, int index) { items.CopyTo(array, index); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
