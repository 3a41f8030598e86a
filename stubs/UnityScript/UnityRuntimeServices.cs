// Stands in for UnityScript.Lang.UnityRuntimeServices and UnityScript.Lang.UnityBuiltins (UnityScript's runtime helpers and builtins).
using System;
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj is IList list) return new ListEnumerator(list);
			return obj is IEnumerable e ? e.GetEnumerator() : ((IEnumerator)obj);
		}

		public static void Update(IEnumerator enumerator, object newValue)
		{
			if (enumerator is ListEnumerator le && !Equals(le.Current, newValue)) le.list[le.index] = newValue;
		}

		public static Type GetTypeOf(object obj) { return obj?.GetType(); }

		class ListEnumerator : IEnumerator
		{
			internal readonly IList list;
			internal int index = -1;
			public ListEnumerator(IList list) { this.list = list; }
			public object Current => list[index];
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }
		}
	}

	public static class UnityBuiltins
	{
		public static float parseFloat(string value) { return float.Parse(value, CultureInfo.InvariantCulture); }
		public static float parseFloat(float value) { return value; }
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
		public static int parseInt(float value) { return (int)value; }
	}
}
