// Stand-in for the ad SDK, which is not rebuilt here: it shows no ad, and only says which one was asked for.
using System;

public class RiseSdk {
	public static RiseSdk Instance = new RiseSdk();

	public void ShowAd (string tag) {
		Console.WriteLine("ad asked for: " + tag);
	}
}
