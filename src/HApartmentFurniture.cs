/*
 * Drives one furniture slot in the apartment scene. The slot shows the owned piece's photo, a buy
 * button while buying is enabled, or nothing, and rebuilds that view whenever UpdateContent is
 * called or the scene mode changes. Manager events tie it to shared state: a furniture-state
 * change previews the piece being tried with a pulsing outline, and a heart update makes the buy
 * button pulse while the price is affordable. Pointer handling tells a held press apart from a
 * short tap: a held press tries the ace look, and a short tap opens the photo book. UpdateContent
 * must supply the scene before any button can be created, because new buttons are placed under the
 * scene's canvas.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HApartmentFurniture : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    /// <summary>
    /// Main photo; it is also the press target, so its alpha threshold decides which pixels take
    /// clicks.
    /// </summary>
    [SerializeField] Image _imgPhoto;
    /// <summary>
    /// Optional second photo layer; every use checks it for null first.
    /// </summary>
    [SerializeField] Image _imgPhotoExt;
    /// <summary>
    /// Furniture id for this slot, used for data lookups and matched against the manager's
    /// tried-furniture id.
    /// </summary>
    [SerializeField] int _id;

    /// <summary>
    /// Owned state from UpdateContent; null means the piece is not owned, and the press handlers
    /// then do nothing.
    /// </summary>
    HFurnitureStateItem _state;
    bool _isBuyEnable;
    /// <summary>
    /// Created on first need under the scene canvas and reused afterwards; hidden, not destroyed,
    /// when it is not needed.
    /// </summary>
    GameObject _btnFurnitureBuy;
    HApartmentScene _scene;
    /// <summary>
    /// Real time of the current press, or 0 when no press is in progress; OnPointerUp resets it.
    /// </summary>
    float _time;
    Vector3 _posMouseDown;
    GameObject _btnFurnitureAddCat;
    /// <summary>
    /// Brightness loop of the tried-furniture outline, shared by both photo images.
    /// </summary>
    Sequence _sequence;
    /// <summary>
    /// Looping pulse of the buy button; null whenever the loop is not running.
    /// </summary>
    Sequence _buySequence;

    public int id {
        get {
            return _id;
        }
    }

    void Start() {
        
        // Subscribed here; OnDestroy removes these handlers again.
        Singleton<HApartmentManager>.Instance.onFurnitureStateChanged += Instance_onFurnitureStateChanged;

        SingletonMono<HCatSceneManager>.Instance.onModeChanged += Instance_onModeChanged;

        // Reuses an existing Button or adds one with no transition, so the photo is never tinted
        // on press.
        var btn = _imgPhoto.GetComponent<Button>();

        if (btn == null) {
            btn = _imgPhoto.gameObject.AddComponent<Button>();
            btn.transition = Selectable.Transition.None;
        }

        btn.onClick.AddListener(_OnClickPhoto);

        _imgPhoto.raycastTarget = true;

        // Pixels with alpha below 0.1 ignore raycasts, so presses on transparent parts of the
        // sprite reach what lies behind it.
        _imgPhoto.alphaHitTestMinimumThreshold = 0.1f;

        Singleton<HApartmentManager>.Instance.onHeartUpdated += Instance_onHeartUpdated;
    }

    void Instance_onHeartUpdated()
    {
        _UpdateBtnBuy();
    }

    /// <summary>
    /// The pulse runs while hearts cover the price: with price 50, a heart count of 50 starts it
    /// and 49 stops it.
    /// </summary>
    void _UpdateBtnBuy()
    {
        if (_btnFurnitureBuy != null)
        {
            var data = Singleton<HApartmentManager>.Instance.GetFurnitureData(_id);
            if (Singleton<HApartmentManager>.Instance.heart >= data.price)
            {
                // The null check keeps repeated heart updates from stacking several loops on one
                // button.
                if (_buySequence == null)
                {
                    // Scales 1 to 1.5 to 1 over two seconds and repeats without end.
                    _buySequence = DOTween.Sequence().Append(_btnFurnitureBuy.transform.DOScale(1.5f, 1f).SetEase(Ease.InOutSine)).Append(_btnFurnitureBuy.transform.DOScale(1f, 1f).SetEase(Ease.InOutSine)).SetLoops(-1);
                }
            }
            else
            {
                if (_buySequence != null)
                {
                    _buySequence.Kill();
                    _buySequence = null;
                }

                // Kill leaves the button at whatever scale it had reached, so the scale is reset
                // to 1.
                _btnFurnitureBuy.transform.localScale = Vector3.one;
            }
        }
    }


    void OnDestroy() {
        Singleton<HApartmentManager>.Instance.onFurnitureStateChanged -= Instance_onFurnitureStateChanged;
        Singleton<HApartmentManager>.Instance.onHeartUpdated -= Instance_onHeartUpdated;
        if (SingletonMono<HCatSceneManager>.Instance != null) {
            SingletonMono<HCatSceneManager>.Instance.onModeChanged -= Instance_onModeChanged;
        }
    }

    public void OnPointerDown(PointerEventData eventData) {

        _time = Time.realtimeSinceStartup;
        _posMouseDown = Input.mousePosition;

        // The squash waits in a coroutine so that a very short tap never plays it.
        StartCoroutine(_DoScaler());
    }

    IEnumerator _DoScaler() {

        yield return new WaitForSeconds(0.1f);

        // _time is still above 0 only if the pointer has not been released during the 0.1 s wait.
        if (_time > 0) {

            // Squashes to X 1.1 and Y 0.9 over 0.2 s, then springs back over another 0.2 s.
            DOTween.Sequence()
                .Append(_imgPhoto.transform.DOScaleX(1.1f, 0.2f).SetEase(Ease.InOutSine))
                .Join(_imgPhoto.transform.DOScaleY(0.9f, 0.2f).SetEase(Ease.InOutSine))
                .Append(_imgPhoto.transform.DOScaleX(1f, 0.2f).SetEase(Ease.InOutSine))
                .Join(_imgPhoto.transform.DOScaleY(1f, 0.2f).SetEase(Ease.InOutSine));
        }
    }

    public void OnPointerUp(PointerEventData eventData) {

        if (_state != null) {

            // A move of 10 pixels or more counts as a drag, and the release is ignored.
            if ((Input.mousePosition - _posMouseDown).magnitude < 10) {

                // A hold above 0.2 s tries the ace look: a press at 3.00 s released at 3.25 s
                // tries it, while a release at 3.15 s falls through to the photo book.
                if (_time > 0 && (Time.realtimeSinceStartup - _time) > 0.2f) {
                    SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
                    Singleton<HApartmentManager>.Instance.TryFurnitureAce(_state.id, _state.ace);
                    
                } else if (Singleton<HApartmentManager>.Instance.GetFurnitureData(_state.id).catIds.Length > 0) {
                    SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
                    SingletonMono<PopupManager>.Instance.ShowHPopup("PopupApartmentPhotoBook", _state.id);
                }
            } 
        }

        // Cleared on every release so that a pending squash coroutine and the next release see no
        // press.
        _time = 0;
    }

    /// <summary>
    /// Runs on every slot for each change, so each slot that is not being tried drops its outline
    /// and returns to its owned look.
    /// </summary>
    void Instance_onFurnitureStateChanged() {

        if (Singleton<HApartmentManager>.Instance.currentTryFurnitureId == _id) {
            _UpdatePhoto(Singleton<HApartmentManager>.Instance.currentTryFurnitureId, Singleton<HApartmentManager>.Instance.currentTryFurnitureAce);

            _ShowOutline(_imgPhoto);
            _ShowOutline(_imgPhotoExt);

        } else {
            if (_state != null) {
                _UpdatePhoto(_state.id, _state.ace);
            }
            _HideOutline(_imgPhoto);
            _HideOutline(_imgPhotoExt);
        }
    }

    /// <summary>
    /// Ace above 0 selects the ace sprites and the aceR1/aceR2 rects; otherwise the plain photo and
    /// the r1/r2 rects are used. The size and position of each image come from the rect's size and
    /// center.
    /// </summary>
    void _UpdatePhoto(int id, int ace) {

        var data = Singleton<HApartmentManager>.Instance.GetFurnitureData(id);

        var psData = Singleton<HApartmentManager>.Instance.GetFurniturePSData(1, id);

        if (ace > 0) {

            _imgPhoto.sprite = SingletonMono<AllOtherSprite>.Instance.GetFurniturePhotoSprite(data.acePhoto);
            _imgPhoto.enabled = true;

            if (_imgPhotoExt != null) {

                // An empty ext sprite name hides the second layer instead of leaving the previous
                // sprite on it.
                if (!string.IsNullOrEmpty(data.acePhotoExt)) {

                    _imgPhotoExt.enabled = true;
                    _imgPhotoExt.sprite = SingletonMono<AllOtherSprite>.Instance.GetFurniturePhotoSprite(data.acePhotoExt);

                } else {
                    _imgPhotoExt.enabled = false;
                }
                
            }

            _imgPhoto.rectTransform.sizeDelta = psData.aceR1.size;
            _imgPhoto.rectTransform.localPosition = psData.aceR1.center;
            if (_imgPhotoExt != null) {
                _imgPhotoExt.rectTransform.sizeDelta = psData.aceR2.size;
                _imgPhotoExt.rectTransform.localPosition = psData.aceR2.center;
            }

        } else {

            _imgPhoto.sprite = SingletonMono<AllOtherSprite>.Instance.GetFurniturePhotoSprite(data.photo);
            _imgPhoto.enabled = true;

            if (_imgPhotoExt != null) {

                if (!string.IsNullOrEmpty(data.photoExt)) {

                    _imgPhotoExt.enabled = true;
                    _imgPhotoExt.sprite = SingletonMono<AllOtherSprite>.Instance.GetFurniturePhotoSprite(data.photoExt);

                } else {
                    _imgPhotoExt.enabled = false;
                }

            }

            _imgPhoto.rectTransform.sizeDelta = psData.r1.size;
            _imgPhoto.rectTransform.localPosition = psData.r1.center;
            if (_imgPhotoExt != null) {
                _imgPhotoExt.rectTransform.sizeDelta = psData.r2.size;
                _imgPhotoExt.rectTransform.localPosition = psData.r2.center;
            }
        }
    }

    void _ShowOutline(Image image) {

        if (image == null) {
            return;
        }

        var outlineComponent = image.GetComponent<BoxOutline>();

        // The setup runs only when no outline exists yet, so repeated state changes do not restart
        // the pulse.
        if (outlineComponent == null) {
            outlineComponent = image.gameObject.AddComponent<BoxOutline>();

            outlineComponent.effectColor = Color.red;
            outlineComponent.effectDistance = new Vector2(3, 3);
            outlineComponent.useGraphicAlpha = false;

            // The material from the scene group is assigned as is, so the brightness tween acts on
            // that one material for every graphic that uses it.
            image.material = HApartmentSceneGroup.instance.bscMaterial;
            image.material.SetFloat("_Brightness", 1.2f);

            // Both images write to this one field, so a loop already running for the other image
            // is killed before it is replaced.
            if (_sequence != null) {
                _sequence.Kill();
            }
            _sequence = DOTween.Sequence();

            // Brightness goes 1.2 to 0.8 to 1.2 over two seconds and loops without end.
            _sequence
                .Append(image.material.DOFloat(0.8f, "_Brightness", 1).SetEase(Ease.InOutSine))
                .Append(image.material.DOFloat(1.2f, "_Brightness", 1).SetEase(Ease.InOutSine));

            _sequence.SetLoops(-1);
        }
    }

    void _HideOutline(Image image) {

        if (image == null) {
            return;
        }

        var outlineComponent = image.GetComponent<BoxOutline>();

        if (outlineComponent != null) {
            Destroy(outlineComponent);
        }

        // Setting null returns the image to its default UI material, which drops the brightness
        // effect.
        image.material = null;

        if (_sequence != null) {
            _sequence.Kill();
            _sequence = null;
        }
    }

    void Instance_onModeChanged() {
        _UpdateContent();
    }

    /// <summary>
    /// There are three cases. An owned piece shows its photo and, if no cat is placed yet, an
    /// add-cat button. A buyable piece hides its photo and shows the buy button. Any other piece
    /// shows nothing.
    /// </summary>
    void _UpdateContent() {

        if (_state != null) {

            if (_btnFurnitureBuy != null) {
                _btnFurnitureBuy.gameObject.SetActive(false);
            }

            if (_state.catId > 0) {

                if (_btnFurnitureAddCat != null) {
                    _btnFurnitureAddCat.SetActive(false);
                }

            } else {

                // The add-cat button is created once, and only for furniture that accepts cats.
                // Its pulse is started at creation and is never stopped here.
                if (_btnFurnitureAddCat == null) {

                    var data = Singleton<HApartmentManager>.Instance.GetFurnitureData(_state.id);

                    if (data.catIds.Length > 0) {
                        _btnFurnitureAddCat = Instantiate(HApartmentSceneGroup.instance.furnitureAddCatPrefab, _scene.transCanvas);

                        var psDataCat = Singleton<HApartmentManager>.Instance.GetApartmentCatPSData(1, data.catIds[0]);
                        var psData = Singleton<HApartmentManager>.Instance.GetFurniturePSData(1, _id);
                        // Furniture 12 places the button at its photo center; every other piece
                        // places it at the position of its first listed cat.
                        switch (_id) {
                            case 12:
                                _btnFurnitureAddCat.transform.localPosition = psData.r1.center;
                                break;
                            default:
                                _btnFurnitureAddCat.transform.localPosition = new Vector3(psDataCat.x, psDataCat.y, 0);
                                break;
                        }
                        

                        DOTween.Sequence().Append(_btnFurnitureAddCat.transform.DOScale(1.5f, 1f).SetEase(Ease.InOutSine)).Append(_btnFurnitureAddCat.transform.DOScale(1f, 1f).SetEase(Ease.InOutSine)).SetLoops(-1);
                    }
                }

                if (_btnFurnitureAddCat != null) {
                    _btnFurnitureAddCat.SetActive(true);
                }
            }

            _UpdatePhoto(_state.id, _state.ace);
        } else if (_isBuyEnable) {

            // Furniture that accepts cats gets the cat variant of the buy prefab. The click
            // listener is attached only once, at creation.
            if (_btnFurnitureBuy == null) {
                var data = Singleton<HApartmentManager>.Instance.GetFurnitureData(_id);
                if (data.catIds.Length > 0) {
                    _btnFurnitureBuy = Instantiate(HApartmentSceneGroup.instance.furnitureCatBuyPrefab, _scene.transCanvas);

                } else {
                    _btnFurnitureBuy = Instantiate(HApartmentSceneGroup.instance.furnitureBuyPrefab, _scene.transCanvas);
                }
                _btnFurnitureBuy.GetComponent<Button>().onClick.AddListener(_OnClickBtnBuy);

                var psData = Singleton<HApartmentManager>.Instance.GetFurniturePSData(1, _id);

                // Furniture ids 5, 7, 10 and 11 shift the buy button away from the photo center by
                // fixed offsets.
                switch (_id)
                {
                    case 5:
                        _btnFurnitureBuy.transform.localPosition = psData.r1.center + new Vector2(150f, 0f);
                        break;
                    case 7:
                        _btnFurnitureBuy.transform.localPosition = psData.r1.center + new Vector2(-150f, 0f);
                        break;
                    case 10:
                        _btnFurnitureBuy.transform.localPosition = psData.r1.center + new Vector2(-100f, 0f);
                        break;
                    case 11:
                        _btnFurnitureBuy.transform.localPosition = psData.r1.center + new Vector2(0f, 200f);
                        break;
                    default:
                        _btnFurnitureBuy.transform.localPosition = psData.r1.center;
                        break;
                }
            }

            // Moving the button to the end of the canvas's children draws it above the other
            // slots.
            _btnFurnitureBuy.transform.SetAsLastSibling();
            _btnFurnitureBuy.gameObject.SetActive(true);

            _imgPhoto.enabled = false;

            if (_imgPhotoExt != null) {
                _imgPhotoExt.enabled = false;
            }

            // Starts or stops the affordability pulse right away, without waiting for the next
            // heart update.
            _UpdateBtnBuy();

        } else {

            if (_btnFurnitureBuy != null) {
                _btnFurnitureBuy.gameObject.SetActive(false);
            }

            _imgPhoto.enabled = false;

            if (_imgPhotoExt != null) {
                _imgPhotoExt.enabled = false;
            }
        }
    }

    /// <summary>
    /// Stores the scene, state and buy flag before rebuilding, because the rebuild reads all three.
    /// </summary>
    public void UpdateContent(HApartmentScene scene, HFurnitureStateItem state, bool isBuyEnable) {

        _scene = scene;
        _state = state;
        _isBuyEnable = isBuyEnable;

        _UpdateContent();
    }

    public void ShowFurnitureBuyTutorial() {

        // A buy button exists only after a rebuild has taken the buyable branch.
        if (_btnFurnitureBuy != null) {

            PopupSpecialTutorial.Instance.ShowHand(_btnFurnitureBuy.gameObject, new Vector3(50, -60, 0), "tutorial_apartment_buy_furniture", false);
        }
    }

    void _OnClickPhoto() {
        
    }

    void _OnClickBtnBuy() {

        if (_isBuyEnable) {

            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

            // While the apartment tutorial runs, furniture 1 is equipped directly and the tutorial
            // advances. This skips the normal purchase flow.
            if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment) && _id == 1) {
                Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.Apartment_FurnitureAce);
                Singleton<HApartmentManager>.Instance.EquipFurniture(_id, 0, 0);
                Singleton<HApartmentManager>.Instance.TryFurnitureAce(_id, 0);
                TrackUtil.CustomEvent("purchase_furniture", _id.ToString(), string.Empty, string.Empty);
            } else {
                // Clears any tried preview before the purchase starts.
                Singleton<HApartmentManager>.Instance.TryFurnitureAce(0, 0);
                Singleton<HApartmentManager>.Instance.PrepareBuyFurniture(_id);
            }
        }

    }

}
