/*
 * Lays out the apartment scene. On start it orders the placed furniture by each piece's data
 * position and refreshes every piece and its resident cat from the apartment manager. It then
 * listens for manager state changes and for scene mode changes. _UpdateContent is the single
 * refresh path: it runs on start, on each state update while in apartment mode, and on a mode
 * change into apartment mode; a mode change also toggles the canvas and the buy tutorial. On narrow
 * screens the whole scene is shrunk and shifted, and the parent's aspect fitter is adjusted to match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HApartmentScene : MonoBehaviour
{
    [SerializeField]
    private HApartmentFurniture[]     _furnitures;
    [SerializeField]
    private Canvas                    _canvas;
    
    public Transform transCanvas        { get { return _transCanvas; } }

    private Transform                _transCanvas;
    /// <summary>
    /// One cat instance per furniture data id. Entries are added on first need and never removed
    /// here; later refreshes only pass a new cat id or 0.
    /// </summary>
    private Dictionary<int, HApartmentCat> _cats = new Dictionary<int, HApartmentCat>();
    private Transform _trans;
    
    void Start()
    {
        _transCanvas     = _canvas.transform;
        _trans = transform;
        // Sorting makes array order follow data position, and that order decides which unowned
        // pieces get the true flag in _UpdateContent.
        Array.Sort(_furnitures, _SortFurniture);
        _UpdateContent();
        Singleton<HApartmentManager>.Instance.onStateUpdated += Instance_onStateUpdated;
        SingletonMono<HCatSceneManager>.Instance.onModeChanged += Instance_onModeChanged;
        // Called once directly so the canvas and the tutorial match the current mode without
        // waiting for the first change.
        Instance_onModeChanged();
		
		// Worked example: 1080x2340 gives 1944/2340 ≈ 0.83, so the scene is raised by about 0.17 *
		// 960 ≈ 162, scaled to 0.83, and the fitter ratio becomes about 1232/1920. 1080x1920 gives
		// about 1.01, so nothing changes.
		var scale = Screen.width * 1.8f / Screen.height;
		
		if(scale < 1)
		{
			// The scale is floored at 0.8, so even narrower screens shrink no further.
			if(scale < 0.8f)
				scale = 0.8f;

			_trans.localPosition += Vector3.up * (1 - scale) * 960;
			_trans.localScale = Vector3.one * scale;
			_trans.parent.GetComponent<AspectRatioFitter>().aspectRatio = (1483 * scale) / 1920;
		}
    }

    private int _SortFurniture(HApartmentFurniture x, HApartmentFurniture y)
    {
        int indexX = Singleton<HApartmentManager>.Instance.GetFurnitureData(x.id).position;
        int indexY = Singleton<HApartmentManager>.Instance.GetFurnitureData(y.id).position;
        return indexX.CompareTo(indexY);
    }

    private void OnDestroy()
    {
        Singleton<HApartmentManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
    }

    private void Instance_onModeChanged()
    {
        _canvas.enabled = SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Apartment;
        // State updates are skipped outside apartment mode, so coming back refreshes.
        if (_canvas.enabled)
        {
            _UpdateContent();
        }
        if (    Singleton<HSpecialTutorialManager>.Instance.IsRunning( HSpecialTutorialStep.Apartment) &&
                SingletonMono<HCatSceneManager>.Instance.mode ==  HCatSceneManager.Mode.Apartment
        ){
            HApartmentFurniture furniture = Array.Find<HApartmentFurniture>(_furnitures, (it) => it.id == 1);
            if(furniture != null)
            {
                furniture.ShowFurnitureBuyTutorial();
            }
        }
    }

    private void Instance_onStateUpdated()
    {
        if(SingletonMono<HCatSceneManager>.Instance.mode ==  HCatSceneManager.Mode.Apartment)
        {
            _UpdateContent();
        }
    }

    private void _UpdateContent()
    {
        int displayCount = 0;
        HFurnitureData data = null;
        HFurnitureStateItem state = null;
        int maxDisplay = HApartmentManager.MAX_CAN_BUY_FURNITURE_COUNT;
        // While fewer than two pieces are owned, only one unowned piece gets the true flag;
        // otherwise up to three do, taken in position order.
        if (Singleton<HApartmentManager>.Instance.furnituresState.Count < 2)
        {
            maxDisplay = 1;
        }
        for (int i = 0; i < _furnitures.Length; i++)
        {
            state = Singleton<HApartmentManager>.Instance.GetFurnitureState(_furnitures[i].id);
            if (state != null)
            {
                _furnitures[i].UpdateContent(this, state, false);
            }
            else if (displayCount < maxDisplay)
            {
                displayCount += 1;
                _furnitures[i].UpdateContent(this, null, true);
            }
            else
            {
                _furnitures[i].UpdateContent(this, null, false);
            }
            // Cat
            data = Singleton<HApartmentManager>.Instance.GetFurnitureData(_furnitures[i].id);
            // A state whose cat id is above 0 gets an instance. A piece with a cat list but no
            // resident resets an existing instance with 0 instead of destroying it.
            if (state != null && state.catId > 0)
            {
                if (!_cats.ContainsKey(data.id))
                {
                    _cats[data.id] = Instantiate<HApartmentCat>(HApartmentSceneGroup.instance.prefabCat, _trans);
                }
                _cats[data.id].UpdateContent(state.catId);
            }
            else if (data.catIds.Length > 0 && _cats.ContainsKey(data.id))
            {
                _cats[data.id].UpdateContent(0);
            }
        }
    }
}
