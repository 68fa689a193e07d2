/*
 * Shows a floating heart count that rises, holds, fades and then destroys its own object.
 * UpdateContent must be called once after spawning: it reparents, places and labels the object,
 * then starts the rise tween and the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class HFondleHeartEarn : MonoBehaviour
{
    [SerializeField]
    private RectTransform _trans;
    [SerializeField]
    private RectTransform _transContainer;
    [SerializeField]
    private Image _imgHeart;
    [SerializeField]
    private Text _txtCount;
    [SerializeField]
    private float _moveDistance;
    [SerializeField]
    private float _tweenTime;

    private int _heart;
    public int heart { get { return _heart; } }

    public void UpdateContent(Transform parent, Vector3 position, int heart)
    {
        _heart = heart;
        this._trans.SetParent(parent);
        this._trans.localScale = Vector3.one;
        this._trans.localPosition = position;
        this._txtCount.text = _heart.ToString();

        this._transContainer.DOAnchorPosY(_moveDistance, _tweenTime);
        StartCoroutine(_Fly());
    }

	/// <summary>
	/// Timeline with a _tweenTime of 0.5: the rise ends at 0.5 s, the hold lasts until 1.0 s and
	/// the fade runs until 1.5 s. The object is then destroyed, so callers must not keep the
	/// reference.
	/// </summary>
	private IEnumerator _Fly()
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.CatEarnMoney);
		yield return new WaitForSeconds(_tweenTime);
		yield return new WaitForSeconds(_tweenTime);
		_imgHeart.DOFade(0, _tweenTime);
		_txtCount.DOFade(0, _tweenTime);
		yield return new WaitForSeconds(_tweenTime);
		Destroy(gameObject);
	}
}
