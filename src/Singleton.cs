/// <summary>
/// A plain manager made on first use; the managers load their tables in their constructors.
/// </summary>
public class Singleton<T> where T : new()
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null) {
				_instance = new T ();
			}
			return _instance;
		}
	}
}
