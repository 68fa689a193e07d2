/*
 * Toggles the Image on its own GameObject. The state is set once in Start and again whenever
 * player data or apartment state raises its update event. Only the ApartmentBookCat type can make
 * the image visible; every other type hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedPointTip : MonoBehaviour
{
    public enum Type
    {
        None,
        ApartmentBookCat,
    }

    [SerializeField]
    Type _type;
    /// <summary>
    /// Start assigns this field before subscribing, so it is set before any callback can reach
    /// _UpdateContent.
    /// </summary>
    Image _image;

    // Use this for initialization
    void Start()
    {
        _image = (Image)GetComponent(typeof(Image));
        // Both subscriptions are added here and removed in OnDestroy.
        PlayerPrefsManager.onUserDataUpdated += _UpdateContent;
        Singleton<HApartmentManager>.Instance.onOtherUpdated += _UpdateContent;
        _UpdateContent();
    }

    void OnDestroy()
    {
        // Without this, the static event would keep a reference to the destroyed component and
        // keep calling _UpdateContent on it.
        PlayerPrefsManager.onUserDataUpdated -= _UpdateContent;
        Singleton<HApartmentManager>.Instance.onOtherUpdated -= _UpdateContent;
    }

    void _UpdateContent()
    {
        switch (_type)
        {
            case Type.ApartmentBookCat:
                // The image is visible while MaxLevel differs from tipCatId. For example, MaxLevel
                // 5 with tipCatId 5 hides it, and tipCatId 4 shows it.
                _image.enabled = PlayerPrefsManager.MaxLevel != Singleton<HApartmentManager>.Instance.states.tipCatId;
                break;
            default:
                _image.enabled = false;
                break;
        }
    }
}
