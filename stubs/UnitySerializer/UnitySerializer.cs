// Stands in for UnitySerializer (whydoidoit's object-graph serializer): its [SerializeAll] / [DoNotSerialize] attributes and Serialize / Deserialize / DeserializeInto.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class)]
public class SerializeAll : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public class DoNotSerialize : Attribute
{
}

// Format: a tagged tree; objects already written are referred to by number, engine objects (UnityEngine.Object) are left out.
public static class UnitySerializer
{
	const byte Null = 0, Ref = 1, Value = 2, EnumValue = 3, ArrayOf = 4, ListOf = 5, DictionaryOf = 6, ObjectOf = 7, Skipped = 8, TypeOf = 9;
	static readonly object skipped = new object();

	public static byte[] Serialize(object item)
	{
		MemoryStream stream = new MemoryStream();
		using (BinaryWriter w = new BinaryWriter(stream))
			Write(w, item, new Dictionary<object, int>(ReferenceEqualityComparer.Instance), true);
		return stream.ToArray();
	}

	public static object Deserialize(byte[] data)
	{
		using (BinaryReader r = new BinaryReader(new MemoryStream(data)))
		{
			object o = Read(r, new List<object>(), null);
			return o == skipped ? null : o;
		}
	}

	public static void DeserializeInto(byte[] data, object instance)
	{
		using (BinaryReader r = new BinaryReader(new MemoryStream(data)))
			Read(r, new List<object>(), instance);
	}

	static List<FieldInfo> Fields(Type type)
	{
		List<FieldInfo> fields = new List<FieldInfo>();
		bool all = type.IsValueType || type.IsDefined(typeof(SerializeAll), true);
		for (Type t = type; t != null && t != typeof(object) && !(typeof(UnityEngine.Object).IsAssignableFrom(t) && t.Assembly == typeof(UnitySerializer).Assembly); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((all || f.IsPublic) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(DoNotSerialize), true) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.FieldType.IsPointer)
					fields.Add(f);
		return fields;
	}

	static void Write(BinaryWriter w, object o, Dictionary<object, int> seen, bool root = false)
	{
		if (o == null) { w.Write(Null); return; }
		Type type = o.GetType();
		if (!root && o is UnityEngine.Object) { w.Write(Skipped); return; }
		if (o is Type t) { w.Write(TypeOf); w.Write(t.AssemblyQualifiedName); return; }
		if (type.IsEnum) { w.Write(EnumValue); w.Write(type.AssemblyQualifiedName); w.Write(Convert.ToInt64(o, CultureInfo.InvariantCulture)); return; }
		TypeCode code = Type.GetTypeCode(type);
		if (code != TypeCode.Object)
		{
			w.Write(Value);
			w.Write((byte)code);
			w.Write(o is DateTime d ? d.Ticks.ToString(CultureInfo.InvariantCulture) : Convert.ToString(o, CultureInfo.InvariantCulture));
			return;
		}
		if (!type.IsValueType)
		{
			if (seen.TryGetValue(o, out int id)) { w.Write(Ref); w.Write(id); return; }
			seen[o] = seen.Count;
		}
		if (o is System.Array array)
		{
			w.Write(ArrayOf); w.Write(type.GetElementType().AssemblyQualifiedName); w.Write(array.Length);
			foreach (object item in array) Write(w, item, seen);
		}
		else if (o is IDictionary dict)
		{
			w.Write(DictionaryOf); w.Write(type.AssemblyQualifiedName); w.Write(dict.Count);
			foreach (DictionaryEntry e in dict) { Write(w, e.Key, seen); Write(w, e.Value, seen); }
		}
		else if (o is IList list)
		{
			w.Write(ListOf); w.Write(type.AssemblyQualifiedName); w.Write(list.Count);
			foreach (object item in list) Write(w, item, seen);
		}
		else
		{
			List<FieldInfo> fields = Fields(type);
			w.Write(ObjectOf); w.Write(type.AssemblyQualifiedName); w.Write(fields.Count);
			foreach (FieldInfo f in fields) { w.Write(f.DeclaringType.Name + "." + f.Name); Write(w, f.GetValue(o), seen); }
		}
	}

	static object Read(BinaryReader r, List<object> objects, object into)
	{
		byte tag = r.ReadByte();
		switch (tag)
		{
			case Null: return null;
			case Skipped: return skipped;
			case Ref: return objects[r.ReadInt32()];
			case TypeOf: return Type.GetType(r.ReadString(), true);
			case EnumValue: return Enum.ToObject(Type.GetType(r.ReadString(), true), r.ReadInt64());
			case Value:
			{
				TypeCode code = (TypeCode)r.ReadByte();
				string s = r.ReadString();
				return code == TypeCode.DateTime ? new DateTime(long.Parse(s, CultureInfo.InvariantCulture)) : Convert.ChangeType(s, code, CultureInfo.InvariantCulture);
			}
		}
		Type type = Type.GetType(r.ReadString(), true);
		int count = r.ReadInt32();
		if (tag == ArrayOf)
		{
			System.Array array = System.Array.CreateInstance(type, count);
			objects.Add(array);
			for (int i = 0; i < count; i++) array.SetValue(Fit(Read(r, objects, null), type), i);
			return array;
		}
		object o = into ?? Create(type);
		if (!type.IsValueType) objects.Add(o);
		if (tag == ListOf || tag == DictionaryOf)
		{
			IList list = o as IList;
			IDictionary dict = o as IDictionary;
			list?.Clear();
			dict?.Clear();
			Type[] args = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(object), typeof(object) };
			for (int i = 0; i < count; i++)
			{
				object a = Read(r, objects, null);
				if (list != null) list.Add(Fit(a, args[0]));
				else dict[a] = Fit(Read(r, objects, null), args[args.Length - 1]);
			}
			return o;
		}
		Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
		foreach (FieldInfo f in Fields(o.GetType())) fields[f.DeclaringType.Name + "." + f.Name] = f;
		for (int i = 0; i < count; i++)
		{
			string name = r.ReadString();
			object value = Read(r, objects, null);
			if (value != skipped && fields.TryGetValue(name, out FieldInfo f) && (value != null || !f.FieldType.IsValueType))
			{
				object fitted = Fit(value, f.FieldType);
				if (fitted == null || f.FieldType.IsInstanceOfType(fitted)) f.SetValue(o, fitted);
			}
		}
		return o;
	}

	static object Create(Type type)
	{
		try { return Activator.CreateInstance(type, true); }
		catch (Exception) { return RuntimeHelpers.GetUninitializedObject(type); }
	}

	static object Fit(object value, Type type)
	{
		if (value == skipped) return null;
		if (value == null || type.IsInstanceOfType(value)) return value;
		if (type.IsEnum) return Enum.ToObject(type, value);
		return value is IConvertible && type.IsPrimitive ? Convert.ChangeType(value, type, CultureInfo.InvariantCulture) : value;
	}
}
