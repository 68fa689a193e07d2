/*
 * Style picker for the furniture currently on trial. Each item button stands for a style index,
 * and a click sends that index to TryFurnitureAce. UpdateContent redraws the selection from
 * HApartmentManager's trial state, and OK equips the trial and then ends it. During the
 * furniture-style tutorial it also shows a hand and bobbing arrows, which OK stops.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HAdjustFurnitureAce : MonoBehaviour
{
    [SerializeField]
    private Item[] _items = null;

    void Start()
    {
        for (int i = 0; i < _items.Length; ++i)
        {
            // The position of an item in _items is the style index it sends, so the inspector
            // order decides which style each button picks.
            EventTriggerListener.Get(_items[i].btnItem).onClick += _OnClickItem;
        }
    }

    private void _OnClickItem(GameObject go)
    {
        int index = System.Array.FindIndex(_items, (it) => it.btnItem == go);
        // A click from an object that is not in _items gives -1 and is ignored.
        if (index >= 0)
        {
            Singleton<HApartmentManager>.Instance.TryFurnitureAce(
                Singleton<HApartmentManager>.Instance.currentTryFurnitureId, index);
        }
    }

    public void UpdateContent()
    {
        if (Singleton<HApartmentManager>.Instance.currentTryFurnitureId > 0)
        {
            HFurnitureData fd = Singleton<HApartmentManager>.Instance.GetFurnitureData(Singleton<HApartmentManager>.Instance.currentTryFurnitureId);
            // Only the first two items get icons: item 0 shows the base icon and item 1 shows the
            // style-variant icon.
            _items[0].imgIcon.sprite = SingletonMono<AllOtherSprite>.Instance.GetFurnitureIconSprite(fd.icon);
            _items[1].imgIcon.sprite = SingletonMono<AllOtherSprite>.Instance.GetFurnitureIconSprite(fd.aceIcon);
            for (int i = 0; i < _items.Length; ++i)
            {
                if (i == Singleton<HApartmentManager>.Instance.currentTryFurnitureAce)
                {
                    _items[i].imgSelected.enabled = true;
                    _items[i].imgSelected2.enabled = true;
                }
                else
                {
                    _items[i].imgSelected.enabled = false;
                    _items[i].imgSelected2.enabled = false;
                }
                // Every redraw hides the arrows; only the tutorial branch below shows them again.
                _items[i].conArrow.SetActive(false);
            }
            // This branch runs only for furniture 1 while the FurnitureAce step is active. It
            // advances the tutorial to FurnitureAceOK, so the step is not entered twice.
            if (Singleton<HApartmentManager>.Instance.currentTryFurnitureId == 1
                && Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_FurnitureAce))
            {
                PopupSpecialTutorial.Instance.ShowHand(gameObject, new Vector3(60, 70, 0));
                Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.Apartment_FurnitureAceOK);
                for (int i=0; i< _items.Length; ++i)
                {
                    Transform trans = _items[i].conArrow.transform;
                    float curY = trans.localPosition.y;
                    // Each arrow rises 100 units over 1 s and returns to its starting y, looping
                    // without end until OK kills the sequence.
                    _items[i].sequence = DOTween.Sequence().Append(trans.DOLocalMoveY(curY + 100f, 1f).SetEase(Ease.InOutSine)).Append(trans.DOLocalMoveY(curY, 1f).SetEase(Ease.InOutSine)).SetLoops(-1);
                    _items[i].conArrow.SetActive(true);
                }
            }
        }
    }

    public void OnClickBtnOK()
    {
        if (Singleton<HApartmentManager>.Instance.currentTryFurnitureId > 0)
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            for (int i = 0; i < _items.Length; ++i)
            {
                if (_items[i].sequence != null)
                {
                    _items[i].sequence.Kill();
                    _items[i].conArrow.SetActive(false);
                }
            }
            // Either tutorial step leads on to the book step, because OK may be pressed before or
            // after the arrows appeared.
            if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_FurnitureAce)
            || Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_FurnitureAceOK))
            {
                Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.Apartment_Book);
            }
            Singleton<HApartmentManager>.Instance.EquipFurniture(
                Singleton<HApartmentManager>.Instance.currentTryFurnitureId,
                Singleton<HApartmentManager>.Instance.currentTryFurnitureAce);
            // This runs after equipping and passes furniture 0 and style 0. While
            // currentTryFurnitureId is 0, both UpdateContent and this method skip their work.
            Singleton<HApartmentManager>.Instance.TryFurnitureAce(0, 0);
        }
    }

    [System.Serializable]
    public class Item
    {
        public Image imgSelected = null;
        public Image imgSelected2 = null;
        public Image imgIcon = null;
        public GameObject btnItem = null;
        public GameObject conArrow = null;

        /// <summary>
        /// Holds the arrow tween so OK can kill it. The tween is created only in the tutorial
        /// branch.
        /// </summary>
        public Sequence sequence = null;
    }
}
