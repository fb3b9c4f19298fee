/*
 * Lazily created singleton that tracks a load state for each data table slot and turns JSON text
 * into keyed lookups. The setters and the two counters ignore slot 0, while the progress figure
 * counts it. The protected loaders deserialize a JSON array through DataUtility into a list of
 * Content. Each item is then filed in a dictionary under a key taken either from a named field by
 * reflection or from the item's own GetDictionaryKey. GetData reads those dictionaries back and
 * falls back to a new value on a miss.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using System;

using System.Reflection;

public class DataTableManagerBasic {
	private static DataTableManagerBasic _instance;
	/// <summary>
	/// Created on first access with no locking.
	/// </summary>
	public static DataTableManagerBasic Instance
	{
		get { 
			if(_instance == null)
			{
				_instance = new DataTableManagerBasic();
			}
			return _instance;
		}
		
	}
	
	~DataTableManagerBasic()
	{
		_instance = null;
	}
	
	/// <summary>
	/// Must be assigned before RestUnloadTable, AllLoaded or GetLoadingProgress is read, because
	/// they use its Length without a null check.
	/// </summary>
	public ReadDataState[] DataState;
	public override string ToString ()
	{
		StringBuilder str = new StringBuilder ();

		str.Append ("DataTableManager:\n");
		str.Append ("End Of DataTableManager\n");
		return str.ToString();
	}

	public int RestUnloadTable
	{
		get{
			int result=0;
			
			// Starts at 1, so slot 0 never counts toward the remaining total.
			for(int i=1;i<DataState.Length;++i)
			{
				switch(DataState[i])
				{
				case ReadDataState.Unload:
				case ReadDataState.Loading:
					result+=1;
					break;
					
				}
			}
			
			return result;
		}
	}
																	  

	public bool AllLoaded {
		get {	
			// Unload and Loading both mean unfinished, while ReadError and any other state count
			// as done.
			for(int i=1;i<DataState.Length;++i)
			{
				switch(DataState[i])
				{
				case ReadDataState.Unload:
				case ReadDataState.Loading:
					return false;
				}
			}

			return true;
		}
	}
	public void LoadAllTable()
	{

	}
	public void LoadTableError(int dataStateIndex)
	{
		// A null array, index 0 and any out-of-range index are ignored without a message.
		if(DataState!=null && dataStateIndex >0 && dataStateIndex < DataState.Length)
		{
			DataState[dataStateIndex] = ReadDataState.ReadError;
		}
	}

	public void SetFileState(int dataStateIndex,ReadDataState state)
	{
		if(DataState!=null && dataStateIndex >0 && dataStateIndex < DataState.Length)
		{
			DataState[dataStateIndex]=state;
		}
	}


	public float GetLoadingProgress() {
		if (DataState.Length != 0) {
			// Each slot is worth 1/Length, so with 4 slots and one of them Loading the result is 1
			// - 0.25 = 0.75; Unload slots do not lower it.
			float item = 1f / DataState.Length;
			float result = 1.0f;

			for(int i=0;i<DataState.Length;++i)
			{
				if(DataState[i] == ReadDataState.Loading)
					result-=item;
			}
			return result;
		
	}
	// An empty array reports full progress.
	return 1;
	}
	
	/// <summary>
	/// Logs and returns without touching the dictionary when the JSON is empty or the named field
	/// is missing or not of type Key. On duplicate keys the first item is kept and later ones are
	/// dropped.
	/// </summary>
	protected static void LoadData<Key,Content>(ref Dictionary<Key,Content> dictnary , string keyFieldName, string jsonString)where Content:class,new()
	{
		object oo = new List<Content>();
		if(jsonString == string.Empty)
		{
			Debug.LogError(" json String is empty");
			return ;
		}
		
		FieldInfo fi = typeof(Content).GetField(keyFieldName);
		if(fi == null)
		{
			Debug.LogError("指定的KeyField不存在");
			return ;
		}
		if(fi.FieldType != typeof(Key))
		{
			Debug.LogError("指定的KeyField type跟KeyType不同");
			return ;
		}
		DataUtility.DeserializeObject<Content>(jsonString,ref oo);
		
		List<Content> list = oo as List<Content>;
		foreach (Content c in list)
		{
			// The cast holds because the field type was checked above to equal Key.
			Key k = (Key)fi.GetValue(c);
			if(dictnary.ContainsKey(k) == false)
			{
				dictnary.Add(k, c);
			}
		}
	}
	
	/// <summary>
	/// Every item sharing a key goes into one list in JSON order, and lists already in the
	/// dictionary are appended to rather than replaced.
	/// </summary>
	protected static void LoadGroupData<Key,Content>(ref Dictionary<Key,List<Content>> dictnary , string keyFieldName, string jsonString)where Content:class,new()
	{
		object oo = new List<Content>();
		if(jsonString == string.Empty)
		{
			Debug.LogError(" json String is empty");
			return ;
		}
		
		FieldInfo fi = typeof(Content).GetField(keyFieldName);
		if(fi == null)
		{
			Debug.LogError("指定的KeyField不存在");
			return ;
		}
		if(fi.FieldType != typeof(Key))
		{
			Debug.LogError("指定的KeyField type跟KeyType不同");
			return ;
		}
		DataUtility.DeserializeObject<Content>(jsonString,ref oo);
		
		List<Content> list;
		List<Content> contentList = oo as List<Content>;
		
		foreach (Content c in contentList)
		{
			Key k = (Key)fi.GetValue(c);
			if(dictnary.TryGetValue(k,out list) == false)
			{	
				list = new List<Content>();
				dictnary.Add(k, list);
			}
			list.Add(c);
		}
	}
	
	/// <summary>
	/// Same as the field-based loader, but each item supplies its own key, and the first occurrence
	/// of a key wins.
	/// </summary>
	protected static void LoadData<Key,Content>(ref Dictionary<Key,Content> dictnary , string jsonString)where Content:class,DataIDInterFace<Key>,new()
	{
		object oo = new List<Content>();
		if(jsonString == string.Empty)
		{
			Debug.LogError(" json String is empty");
			return ;
		}
		DataUtility.DeserializeObject<Content>(jsonString,ref oo);
		
		List<Content> list = oo as List<Content>;
		foreach (Content c in list)
		{
			Key k = c.GetDictionaryKey();
			if(dictnary.ContainsKey(k) == false)
			{
				dictnary.Add(k, c);
			}
		}
	}
	
	/// <summary>
	/// Grouping variant keyed by GetDictionaryKey; unlike the other loaders it is an instance
	/// method.
	/// </summary>
	protected void LoadGroupData<Key,Content>(ref Dictionary<Key,List<Content>> dictnary , string jsonString)where Content:class,DataIDInterFace<Key>,new()
	{
		object oo = new List<Content>();
		if(jsonString == string.Empty)
		{
			Debug.LogError(" json String is empty");
			return ;
		}
		DataUtility.DeserializeObject<Content>(jsonString,ref oo);
		
		List<Content> list;
		Key k;
		List<Content> contentList = oo as List<Content>;
		foreach (Content c in contentList)
		{
			k = c.GetDictionaryKey();
			if(dictnary.TryGetValue(k,out list) == false)
			{	
				list = new List<Content>();
				dictnary.Add(k, list);
			}
			list.Add(c);
		}
	}
	
	/// <summary>
	/// Returns null when the JSON is a single object, because the result is then a T rather than a
	/// List.
	/// </summary>
	public static List<T> DeserializeJsonString<T>(string jsonString)where T:class,new()
	{
		object outputob = new List<T>();
		DataUtility.DeserializeObject<T>(jsonString,ref outputob);
		
		return outputob as List<T>;
	}

	protected static Content GetData<KeyT, Content>(Dictionary<KeyT, Content> dictnary, KeyT key) where Content : new()
	{
		if (dictnary == null)
		{
			// For a value type default is non-null and is returned; for a reference type a fresh
			// Content is built, so a missing key never yields null.
			return default(Content) != null ? default(Content) : new Content();
		}
		Content c;
		if (dictnary.TryGetValue(key, out c))
		{
			return c;
		}
		return default(Content) != null ? default(Content) : new Content();
	} 
}
