// Stand-in for the native share-sheet plugin (NativeShare): not the vendor's code. This machine
// has no share sheet: the share is logged.
using UnityEngine;

public static class NativeShare
{
	public static void Share(string filePath, string subject, string text, bool chooser, string authority)
	{
		Debug.Log("[NativeShare] Share file " + filePath);
	}
}
