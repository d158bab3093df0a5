/*
 * Gives type T one shared instance: an existing one found in the scene, or else one created on a
 * new object kept across scene loads.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	public static T Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = FindObjectOfType<T>();

				if (!_instance)
				{
					GameObject container = new GameObject(typeof(T).Name);
					_instance = container.AddComponent<T>();
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}
}
