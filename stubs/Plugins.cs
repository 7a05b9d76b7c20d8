// Stand-ins for the game's plug-ins: the ad network (GBNHZshow) counts and logs each ad it is asked
// to show and reaches no ad service; the analytics wrapper (LANRIDORFlurry) records and logs each
// event and sends nothing; the audio asset's namespace (DarkTonic.MasterAudio) is only imported.
using System.Collections.Generic;
using UnityEngine;

public class GBNHZshow
{
	public static readonly GBNHZshow Instance = new GBNHZshow();

	public int shown;

	public void ShowNow()
	{
		shown++;
		Debug.Log("Ad shown (" + shown + ")");
	}
}

public class LANRIDORFlurry
{
	public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

	public readonly List<string> events = new List<string>();

	public void pSetEventStr(string eventName)
	{
		events.Add(eventName);
		Debug.Log("Analytics event: " + eventName);
	}
}

namespace DarkTonic.MasterAudio
{
	internal static class Placeholder { }
}
