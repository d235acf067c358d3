using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class BelviriaSavePersistent{

	public BelviriaSavePersistent(){}

	public static void Save(object data,string path,string customExtension="dat"){
        BinaryFormatter b = new BinaryFormatter();
		// Overwrites any existing file, so each save replaces the previous one.
		FileStream m = File.Create(Application.persistentDataPath+"/"+path+"."+customExtension);
		if(m!=null){
			b.Serialize(m,data);
			m.Close();
		}
	}

	/// <summary>
	/// Returns null when no file exists; callers cast the result themselves.
	/// </summary>
	public static object Load(string path,string customExtension="dat"){
		if(File.Exists(Application.persistentDataPath+"/"+path+"."+customExtension)){
			BinaryFormatter b = new BinaryFormatter();
			FileStream m = File.Open(Application.persistentDataPath+"/"+path+"."+customExtension,FileMode.Open);
			object hdata = b.Deserialize(m);
			m.Close();
			return hdata;
		}
		return null;
	}
}
