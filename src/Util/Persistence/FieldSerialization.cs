/*
 * WriteFields writes each public field of an object as an element named after the field, holding
 * its invariant-culture text, so a null value becomes empty text. ReadFields consumes the reader's
 * current element and sets the field matching each child's name through Convert.ChangeType.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Privobex.BuildMaster.Util.Persistence
{
	public static class FieldSerialization
	{
		public static void WriteFields(XmlWriter writer, object obj)
		{
			foreach (FieldInfo field in obj.GetType().GetFields())
				writer.WriteElementString(field.Name, Convert.ToString(field.GetValue(obj), CultureInfo.InvariantCulture));
		}

		public static void ReadFields(XmlReader reader, object obj)
		{
			foreach (XElement element in ((XElement)XNode.ReadFrom(reader)).Elements())
			{
				FieldInfo field = obj.GetType().GetField(element.Name.LocalName);
				field.SetValue(obj, Convert.ChangeType(element.Value, field.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}
}
