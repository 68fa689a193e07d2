using UnityEngine;

/// <summary>
/// A scene component reached through Instance: found in the scene when first asked, settable,
/// and null while the scene has none.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType<T> (true);
			}
			return _instance;
		}
		set { _instance = value; }
	}
}
