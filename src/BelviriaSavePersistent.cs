/*
 * Stores a serializable object graph in a binary file under Unity's persistent data folder and
 * reads it back, with a nested binder limiting which types loading may create. Save and Load build
 * the same path from name and extension, so Save(x,"slot1") is read by Load("slot1").
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class BelviriaSavePersistent{

	public BelviriaSavePersistent(){}

	public static void Save(object data,string path,string customExtension="dat"){
        BinaryFormatter b = new BinaryFormatter();
		// File.Create overwrites any existing file; "slot1" with the default extension becomes
		// persistentDataPath/slot1.dat.
		FileStream m = File.Create(Application.persistentDataPath+"/"+path+"."+customExtension);
		if(m!=null){
			b.Serialize(m,data);
			m.Close();
		}
	}

	public static object Load(string path,string customExtension="dat"){
		if(File.Exists(Application.persistentDataPath+"/"+path+"."+customExtension)){
			BinaryFormatter b = new BinaryFormatter();
			b.Binder = new SaveBinder();
			FileStream m = File.Open(Application.persistentDataPath+"/"+path+"."+customExtension,FileMode.Open);
			object hdata = b.Deserialize(m);
			m.Close();
			return hdata;
		}
		// A missing file yields null, so callers must check before casting.
		return null;
	}

	// Load reads back only the game's own types, plain values and the generic collections and
	// arrays of them, so a changed file cannot make the formatter build any other type.
	class SaveBinder : SerializationBinder{
		public override System.Type BindToType(string assemblyName,string typeName){
			// An unresolvable name gives null, which Allowed rejects, so unknown types also throw.
			System.Type t = System.Type.GetType(typeName+", "+assemblyName);
			if(!Allowed(t)) throw new SerializationException("Type not allowed in a save: "+typeName);
			return t;
		}

		static bool Allowed(System.Type t){
			if(t==null) return false;
			if(t.IsArray) return Allowed(t.GetElementType());
			// Dictionary<string,int> passes only because each type argument passes, checked
			// recursively.
			if(t.IsGenericType && t.Namespace=="System.Collections.Generic"){
				foreach(System.Type a in t.GetGenericArguments()) if(!Allowed(a)) return false;
				return true;
			}
			return t.Assembly==typeof(BelviriaSavePersistent).Assembly || t.IsPrimitive || t.IsEnum || t==typeof(string);
		}
	}
}
