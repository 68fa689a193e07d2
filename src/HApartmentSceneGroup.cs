/*
 * Holds the apartment's shared prefabs and material and spawns the apartment scene. Awake
 * publishes the static instance, and Start instantiates the first entry of _group under the aspect
 * fitter, so a scene that reads instance.prefabCat in its own Start finds it already set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HApartmentSceneGroup : MonoBehaviour
{
	[SerializeField]
	private HApartmentScene[]       _group;
	[SerializeField]
	private AspectRatioFitter		_fitter;

	[SerializeField]
	private ScrollRect       _scroller;
	public ScrollRect scroller      { get { return _scroller; } }
	[SerializeField]
	private Material                 _bscMaterial;
	public Material bscMaterial      { get { return _bscMaterial; } }


	private HApartmentScene          _scene;
	public HApartmentCat prefabCat;
	public GameObject furnitureBuyPrefab;
	public GameObject furnitureCatBuyPrefab;
    public GameObject furnitureAddCatPrefab;

    private static HApartmentSceneGroup _instance;
    public static HApartmentSceneGroup instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }

	void Start()
	{
		_UpdateContent();
	}

	private void _UpdateContent()
	{
		_scene = Instantiate<HApartmentScene>(_group[0], _fitter.transform);
		// This ratio is set right after spawning; the spawned scene's own Start runs later and may
		// replace it with a scaled ratio.
		_fitter.aspectRatio = 1483f / 1920;
	}
}
