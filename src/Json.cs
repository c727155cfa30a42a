/*
 * Wraps one parsed LitJson.JsonData and reads its top-level keys with loose types: getStr turns an
 * int into text, getInt parses a string, and getFloat casts a double down or otherwise reads the
 * value through long. The nested JsonMapper forwards to LitJson; its static constructor registers
 * float export as double plus double-to-float and int-to-long imports, which take effect only once
 * Json.JsonMapper is first used.
 */
using UnityEngine;

//JSON読み書き
public class Json {
	
	public LitJson.JsonData data;
	
	//JSONを読み込む
	public Json(string jsontext)
	{
		data = LitJson.JsonMapper.ToObject(jsontext);
	}
	
	public string getStr(string key)
	{
		if (data[key].IsInt) {
			return string.Empty+data[key];
		}
		return (string)data[key];
	}
	public int getInt(string key)
	{
		if (data[key].IsString) {
			return int.Parse((string)data[key]);
		}
		return (int)data[key];
	}
	public float getFloat(string key)
	{
		// Whole-number JSON values are read through long.
		if (data[key].IsDouble) {
			return (float)(double)data[key];
		}
		return (long)data[key];
	}
	
	public static string toJson(UnityEngine.Object ob)
	{
		return Json.JsonMapper.ToJson(ob);
	}
	public static T toObject<T>(string json)
	{
		return Json.JsonMapper.ToObject<T>(json);
	}
	
	
	
	
	
	public class JsonMapper
	{
		
		
		
		static JsonMapper()
		{
			LitJson.JsonMapper.RegisterExporter(new LitJson.ExporterFunc<float>((obj, writer) => {
				writer.Write(System.Convert.ToDouble(obj));
			}));
			
			LitJson.JsonMapper.RegisterImporter(new LitJson.ImporterFunc<double, float>((input) => {
				return System.Convert.ToSingle(input);
			}));
			LitJson.JsonMapper.RegisterImporter(new LitJson.ImporterFunc<int, long>((input) => {
				return System.Convert.ToInt64(input);
			}));
		}
		
		public static T ToObject<T>(string json)
		{
			return LitJson.JsonMapper.ToObject<T>(json);
		}
		
		public static string ToJson(System.Object obj)
		{
			return LitJson.JsonMapper.ToJson(obj);
		}
	}

}
