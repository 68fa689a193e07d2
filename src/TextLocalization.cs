using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the localised text of ID into the Text beside it, and again when the language changes.
/// </summary>
public class TextLocalization : MonoBehaviour
{
	public uint ID;
	public Language LanguageCheck { get; set; }

	private void Start()
	{
		LocaliztionManager.AddTextLocalization(this);
		SetLocalization(ID);
	}

	private void OnDestroy()
	{
		LocaliztionManager.RemoveTextLocalization(this);
	}

	public void SetLocalization(uint id)
	{
		ID = id;
		GetComponent<Text>().text = LocaliztionManager.Instance.LocaliztionText(id);
	}
}
