using System.Text;
using LitJson;

/// <summary>
/// Object to JSON text (or its UTF-8 bytes) and back.
/// </summary>
public static class Serializer
{
	public static string ObjectToStringSerialize(object obj)
	{
		return JsonMapper.ToJson(obj);
	}

	public static byte[] ObjectToByteArraySerialize(object obj)
	{
		return Encoding.UTF8.GetBytes(ObjectToStringSerialize(obj));
	}

	public static T StringToObjectDeserialize<T>(string data)
	{
		return JsonMapper.ToObject<T>(data);
	}

	public static T ByteArrayToObjectDeserialize<T>(byte[] data)
	{
		return StringToObjectDeserialize<T>(Encoding.UTF8.GetString(data));
	}
}
