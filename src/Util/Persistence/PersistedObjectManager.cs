/*
 * Converts object graphs to and from XML under an Object root element. Write picks a form from the
 * runtime type: a Null attribute for null, base64 for byte arrays, round-trip text for DateTime,
 * invariant text for other IConvertible values, Item children for arrays, and one child per
 * Persistent property otherwise. A Type attribute records the full type name only when it differs
 * from the declared type, so Read otherwise decodes by the declaration. Read reverses each case
 * and looks up named types in loaded and extension assemblies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Privobex.BuildMaster.Extensibility;

namespace Privobex.BuildMaster.Util.Persistence
{
	public static class PersistedObjectManager
	{
		public static string SerializeToPersistedObjectXml(object obj)
		{
			XElement element = new XElement("Object");
			Write(element, obj, null);
			return element.ToString();
		}

		public static object DeSerializeFromPersistedObjectXml(string xml)
		{
			// PreserveWhitespace keeps leading and trailing spaces inside string values.
			return Read(XElement.Parse(xml, LoadOptions.PreserveWhitespace), null);
		}

		/// <summary>
		/// declaredType is null at the root, so a non-null root always carries a Type attribute.
		/// For example, an object[] holding 5 writes &lt;Item
		/// Type="System.Int32"&gt;5&lt;/Item&gt;, while a string[] writes its strings without Type.
		/// </summary>
		private static void Write(XElement element, object value, Type declaredType)
		{
			if (value == null)
			{
				element.SetAttributeValue("Null", "true");
				return;
			}
			Type type = value.GetType();
			if (type != declaredType)
				element.SetAttributeValue("Type", type.FullName);

			// Order matters here. byte[] must be tested before arrays, and DateTime before
			// IConvertible, because DateTime is IConvertible. Enums and strings fall into the
			// IConvertible branch, so an enum is written by its name.
			if (value is byte[])
				element.Value = Convert.ToBase64String((byte[])value);
			else if (value is DateTime)
				element.Value = ((DateTime)value).ToString("o");
			else if (value is IConvertible)
				element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
			else if (type.IsArray)
			{
				// Each item is written against the array's element type, so only items of another
				// runtime type carry Type.
				foreach (object item in (Array)value)
				{
					XElement child = new XElement("Item");
					Write(child, item, type.GetElementType());
					element.Add(child);
				}
			}
			else
			{
				// Properties declared on the type come first, followed by those of its base types,
				// in the order GetPersistentProperties yields them.
				foreach (PropertyInfo property in GetPersistentProperties(type))
				{
					XElement child = new XElement(property.Name);
					Write(child, property.GetValue(value), property.PropertyType);
					element.Add(child);
				}
			}
		}

		/// <summary>
		/// Without a Type attribute the declared type decides the branch. A null Null attribute
		/// reads as not null, and empty text stays an empty string.
		/// </summary>
		private static object Read(XElement element, Type declaredType)
		{
			if ((string)element.Attribute("Null") == "true")
				return null;
			string typeName = (string)element.Attribute("Type");
			Type type = typeName == null ? declaredType : FindType(typeName);

			// Enums are checked before IConvertible, so Enum.Parse reads back the name that Write
			// produced.
			if (type == typeof(byte[]))
				return Convert.FromBase64String(element.Value);
			if (type == typeof(DateTime))
				return DateTime.Parse(element.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (type.IsEnum)
				return Enum.Parse(type, element.Value);
			if (typeof(IConvertible).IsAssignableFrom(type))
				return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				// The array length is the number of Item children, so an empty array comes back as
				// an empty array, not null.
				XElement[] items = element.Elements().ToArray();
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
					array.SetValue(Read(items[i], type.GetElementType()), i);
				return array;
			}

			// Non-public constructors are allowed, which is what the private parameterless
			// constructors on persisted types rely on. Properties absent from the XML keep their
			// constructed values.
			object obj = Activator.CreateInstance(type, true);
			foreach (XElement child in element.Elements())
			{
				// Children are matched by name against the same property list Write used, and
				// private setters are reached through reflection.
				PropertyInfo property = GetPersistentProperties(type).First(p => p.Name == child.Name.LocalName);
				property.SetValue(obj, Read(child, property.PropertyType));
			}
			return obj;
		}

		/// <summary>
		/// Walks from the type up through each base type and takes declared properties of any
		/// visibility that carry PersistentAttribute. For AgentInfo2 this yields Platform first,
		/// then the AgentInfo properties.
		/// </summary>
		private static IEnumerable<PropertyInfo> GetPersistentProperties(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (property.IsDefined(typeof(PersistentAttribute), false))
						yield return property;
				}
			}
		}

		/// <summary>
		/// Searches the assemblies already loaded in the process first, then the extension folder's
		/// assemblies, which ExtensionsManager loads again on every call. It returns the first type
		/// found under the full name.
		/// </summary>
		private static Type FindType(string name)
		{
			IEnumerable<Assembly> extensions = ExtensionsManager.GetAssemblies().Rows.Cast<DataRow>().Select(row => (Assembly)row["Extension_Assembly"]);
			return AppDomain.CurrentDomain.GetAssemblies().Concat(extensions).Select(a => a.GetType(name)).First(t => t != null);
		}
	}
}
