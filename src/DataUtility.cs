/*
 * Converts between objects and text, using MiniJSON for JSON and XmlSerializer for XML. Parsed
 * JSON dictionaries are mapped onto new T instances through Util.toObject, and XML is read from
 * the UTF-8 bytes of the string. Both deserializers log and swallow exceptions instead of
 * throwing.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DataUtility {

	public static string SerializeObject (object ob){
		return MiniJSON.Json.Serialize(ob);
	}

	/// <summary>
	/// A JSON array yields a List&lt;T&gt; of its object elements and skips non-object items, and a
	/// single object yields one T. Any other parse result leaves refObj unchanged but still returns
	/// true.
	/// </summary>
	public static bool DeserializeObject<T>(string encodingString, ref object refObj) where T : class, new() {
		try {
			object obj = MiniJSON.Json.Deserialize(encodingString);
			
			if (obj is IList) {
				List<T> list = new List<T>();
				foreach (object item in (obj as IList)) {
					if (item is Dictionary<string, object>) {
						T o = new T();
						o = Util.toObject<T>(o, item as Dictionary<string,object>);
						list.Add(o);
					}
				}
				refObj = list;
			} else if (obj is Dictionary<string, object>) {
				refObj = Util.toObject<T>(new T(), obj as Dictionary<string,object>);
			}
			return true;
		} catch (Exception ex) {
			Debug.LogError(string.Format("JSONDeserializeObject error!(type = {0})\n{1}\n{2}\n", (refObj == null ? typeof(T) : refObj.GetType()).ToString(), ex.Message, ex.StackTrace));
			return false;
		}
	}
	
	public static T DeserializeObject<T>(string pXmlizedString){
		return XMLDeserializeObject<T>(pXmlizedString);
	}

	private static T XMLDeserializeObject<T>( string pXmlizedString )
	{
		// Empty input returns default(T) without parsing; a null string throws inside the try and
		// also ends as default(T).
		if(pXmlizedString==string.Empty)return default(T);
		
		// 只是Debug時判斷的資料無作用
		float t1 = Time.realtimeSinceStartup;
		
		try
		{
			//避免非法字元訪問
			XmlReaderSettings rs = new XmlReaderSettings();
			// Turning CheckCharacters off lets the reader accept characters that XML forbids
			// instead of failing.
			rs.CheckCharacters = false;
			
			using (MemoryStream ms = new MemoryStream(StringToUTF8ByteArray(pXmlizedString)))
			using (XmlReader xr = XmlReader.Create(ms,rs))
			{
				XmlSerializer xs = new XmlSerializer(typeof(T));
				return (T)xs.Deserialize(xr);
			}
		}
		catch(Exception e)
		{
			Debug.LogError(string.Format("XMLDeserializeObject<{0}>() Error!\n{1}\n{2}", typeof(T).ToString(), e.Message, e.StackTrace));
			return default(T);
		}
		finally
		{
			pXmlizedString = null;
			float t2 = Time.realtimeSinceStartup;
			// Holds milliseconds despite its name, and only parses that take over one second are
			// logged.
			float deltaSec = (t2 - t1) * 1000f;
			
			if (deltaSec > 1000f)
			{
				Debug.Log(string.Format("XMLDeserializeObject<{0}> 花費時間 {1} ms", typeof(T).ToString(), deltaSec));
			}
		}
	}

	public static byte[] StringToUTF8ByteArray(string pXmlString)
	{
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		return encoding.GetBytes(pXmlString);
	}
}
