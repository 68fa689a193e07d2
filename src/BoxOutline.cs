using UnityEngine.UI;

/// <summary>
/// An outline around a UI graphic's box.
/// </summary>
public class BoxOutline : Outline
{
}
