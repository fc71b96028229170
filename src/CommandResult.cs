/*
 * Carries a command's outcome through XML: a result string plus the type, message and stack trace
 * of any exception, all defaulting to empty strings. Reading and writing go through field-based
 * helpers, and the schema provider returns an empty complex type.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Privobex.BuildMaster.Util.Persistence;
using System.Xml.Schema;

namespace Privobex.BuildMaster.Agents
{
	[Serializable]
	[XmlSchemaProvider("GetXmlSchema")]
	public class CommandResult : IXmlSerializable
	{
		public string Result = "";

		public string ExceptionType = "";
		public string ExceptionMessage = "";
		public string ExceptionStackTrace = "";

		#region IXmlSerializable Members

		public CommandResult()
		{
		}

		/// <summary>
		/// Result stays empty. ex must not be null, because its type is read immediately.
		/// </summary>
		public CommandResult(Exception ex)
		{
			Result = "";
			ExceptionType = ex.GetType().FullName;
			ExceptionMessage = ex.Message;
			ExceptionStackTrace = ex.StackTrace;
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			FieldSerialization.ReadFields(reader, this);
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			FieldSerialization.WriteFields(writer, this);
		}

		public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet schemas)
		{
			return new XmlSchemaComplexType();
		}

		#endregion
	}
}
