/*
 * Draws one cat in the apartment scene with its ornaments, shows a travel image instead while the
 * cat is away, and checks once a second whether it has earned fondle hearts. UpdateContent sets
 * the cat, and _UpdateContent rebuilds the sprite, travel marker, ornaments and position.
 * Ornament, travel and scene-mode events re-run those steps. Update drives _CheckFondleHeart,
 * which pays hearts through HApartmentManager and spawns a single floating heart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HApartmentCat : MonoBehaviour
{
    [SerializeField] private Animator _animator = null;
    [SerializeField] private SpriteRenderer _renderer = null;
    [SerializeField] private SpriteRenderer[] _ornamentsRenderer = null;
    [SerializeField] private GameObject _heartPrefab = null;
    [SerializeField] private Image _imgInTravel = null;

    private int _catId = 0;
    private float _timer = 0;
    private Transform _trans = null;
    private HFondleHeartEarn _heartEarn = null;

    private void Awake()
    {
        _trans = transform;
    }

    void Start()
    {
        // OnDestroy removes these handlers, so the singletons stop calling into this cat after it
        // is destroyed.
        Singleton<OrnamentManager>.Instance.onOrnamentUpdated += Instance_onOrnamentUpdated;
        SingletonMono<HCatSceneManager>.Instance.onModeChanged += Instance_onModeChanged;
        Singleton<HTravelManager>.Instance.onStateUpdated += Instance_onStateUpdated;
    }

    private void Instance_onStateUpdated()
    {
        _UpdateContent();
    }

    private void Instance_onModeChanged()
    {
        _UpdateContent();
    }

    void OnDestroy()
    {
        Singleton<OrnamentManager>.Instance.onOrnamentUpdated -= Instance_onOrnamentUpdated;
        Singleton<HTravelManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
        if (SingletonMono<HCatSceneManager>.Instance != null)
        {
            SingletonMono<HCatSceneManager>.Instance.onModeChanged -= Instance_onModeChanged;
        }
    }

    private void Instance_onOrnamentUpdated()
    {
        if (SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Apartment)
        {
            _UpdateCatOrnament();
        }
    }

    public void UpdateContent(int catId)
    {
        // The same positive id returns early. Id 0 always re-runs the refresh, so clearing the cat
        // still hides it.
        if (_catId == catId && catId > 0)
        {
            return;
        }
        _catId = catId;
        _UpdateContent();
    }

    private void _UpdateContent()
    {
        if (_catId > 0)
        {
            // A traveling cat shows the travel image instead of its sprite, and any floating heart
            // is removed.
            if (Singleton<HTravelManager>.Instance.states.catId == _catId)
            {
                _renderer.enabled = false;
                _imgInTravel.enabled = true;
                if (_heartEarn != null)
                {
                    Destroy(_heartEarn.gameObject);
                    _heartEarn = null;
                }
            }
            else
            {
                // The animator state name is built from the id, so cat 7 plays "Lv7_Wink".
                _animator.Play(string.Format("Lv{0}_Wink", _catId.ToString()));
                _renderer.enabled = true;
                _imgInTravel.enabled = false;
            }
        }
        else
        {
            _renderer.enabled = false;
            if (_heartEarn != null)
            {
                Destroy(_heartEarn.gameObject);
                _heartEarn = null;
            }
        }
        _UpdateCatOrnament();
        if (SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Apartment
            && _catId > 0)
        {
            HApartmentCatPSData psd = Singleton<HApartmentManager>.Instance.GetApartmentCatPSData(1, _catId);
            _trans.localPosition = new Vector3(psd.x, psd.y, 0);
            _trans.localScale = new Vector3(psd.scale, psd.scale, 1);
        }
        else
        {
            // Outside the apartment, or with no cat, the object is parked at 10000 on each axis
            // rather than deactivated. It stays active, so Update and the heart timer keep running
            // while it is off screen.
            _trans.localPosition = Vector3.one * 10000f;
        }
    }

    private void _UpdateCatOrnament()
    {
        List<int> catOrnaments = Singleton<OrnamentManager>.Instance.GetCatOrnament(_catId);
        int numOrnaments = 0;
        // Renderer slot i shows ornament i from the cat's list, so the list must not be longer
        // than _ornamentsRenderer. With no cat, or a traveling cat, no slot is filled.
        if (_catId > 0 && catOrnaments != null && _catId != Singleton<HTravelManager>.Instance.states.catId)
        {
            numOrnaments = catOrnaments.Count;
            for (int i = 0; i < numOrnaments; ++i)
            {
                if (Singleton<OrnamentManager>.Instance.IsOwned(catOrnaments[i]))
                {
                    OrnamentData data = Singleton<OrnamentManager>.Instance.GetOrnament(catOrnaments[i]);
                    _ornamentsRenderer[i].sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentPhotoSprite(data.photo);
                    _ornamentsRenderer[i].enabled = true;
                    // A positive pos sets local z to +1; any other value sets it to -1.
                    _ornamentsRenderer[i].transform.localPosition = data.pos > 0 ? Vector3.forward : Vector3.back;
                }
                else
                {
                    _ornamentsRenderer[i].enabled = false;
                }
            }
        }

        // Slots past the list length are always turned off. When numOrnaments stays 0, this clears
        // every slot.
        for (int i = numOrnaments; i < _ornamentsRenderer.Length; ++i)
        {
            _ornamentsRenderer[i].enabled = false;
        }
    }

    void Update()
    {
        if (_catId <= 0)
        {
            return;
        }

        _timer += Time.deltaTime;
        if (_timer < 1f)
        {
            return;
        }
        // The leftover time is kept: three 0.4 s frames reach 1.2, run one check and leave 0.2.
        _timer -= 1f;

        _CheckFondleHeart();
    }

    private void _CheckFondleHeart()
    {
        // Only one floating heart exists at a time. Unity compares a destroyed heart equal to
        // null, so a new heart can appear once the old one is gone.
        if (_heartEarn != null)
        {
            return;
        }

        HFurnitureStateItem fs = Singleton<HApartmentManager>.Instance.GetFurnitureStateByCat(_catId);
        if (fs != null)
        {
            int now = DateTimeUtil.FromDateTime(System.DateTime.Now);
            // Only a cat checked into furniture can earn, and only once at least 6 DateTimeUtil
            // units have passed since fondleHeartTime.
            if (now - fs.fondleHeartTime >= HApartmentManager.RECEIVE_CAT_HEART_DURATION)
            {
                HApartmentCatData cd = Singleton<HApartmentManager>.Instance.GetApartmentCatData(_catId);
                // Integer Random.Range excludes its upper bound, so fondle 10 with fondleExt 3
                // gives 7 to 12. A result of 0 or less pays nothing.
                int earn = cd.fondle + Random.Range(-cd.fondleExt, cd.fondleExt);
                if (earn > 0)
                {
                    Singleton<HApartmentManager>.Instance.ReceiveFondleCatHeart(_catId, earn);
                    // A traveling cat still receives the hearts, but no floating heart is shown
                    // for it.
                    if (_catId != Singleton<HTravelManager>.Instance.states.catId)
                    {
                        _heartEarn = Instantiate(_heartPrefab).GetComponent<HFondleHeartEarn>();
                        _heartEarn.UpdateContent(_trans.parent, _trans.localPosition, earn);
                    }
                }
            }
        }
    }
}
