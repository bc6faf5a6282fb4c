/*
 * Serializes an object array as the objects field of an XML element named root. The serializer
 * must come from MakeSerializer with every concrete type the array may hold, and that same
 * serializer is used both to load and to save.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Summary description for XmlSerializeHlp.
	/// </summary>
	public class XmlSerializeHlp
	{
		public static XmlSerializer MakeSerializer(Type[] types) 
		{
			// The types are passed as extra types, so XmlSerializer can write and read the array
			// elements by their runtime type.
			return new XmlSerializer(typeof(FakeRoot), types);
		}

		public static object[] LoadObjects(Stream stream, XmlSerializer serializer) 
		{
			return ((FakeRoot)serializer.Deserialize(stream)).objects;
		}

		public static void SaveObjects(Stream stream, XmlSerializer serializer, object[] objects ) 
		{
			serializer.Serialize( stream, new FakeRoot( objects ));
		}

		private static Type[] GetTypes( object[] objects )
		{
			ArrayList list = new ArrayList();
			foreach( object obj in objects )
			{
				// Adds the runtime type of each object, repeats included.
				list.Add(obj.GetType());
			}
			return (Type[])list.ToArray(typeof(Type));
		}

		[XmlRoot("root")]
		public class FakeRoot 
		{
			public object[] objects;

			public FakeRoot() 
			{
			}

            public FakeRoot(object[] objs) 
			{
				objects = objs;
			}
		}
	}
}
