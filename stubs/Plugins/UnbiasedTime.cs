// Stand-in for the cheat-proof time plugin (UnbiasedTime): not the vendor's code. Its time is the
// machine's local clock, which it logs once on first use.
using System;
using UnityEngine;

public class UnbiasedTime
{
	public static readonly UnbiasedTime Instance = new UnbiasedTime();
	bool _logged;

	public DateTime Now()
	{
		if (!_logged) { _logged = true; Debug.Log("[UnbiasedTime] time from the machine's clock"); }
		return DateTime.Now;
	}
}
