// Stand-in for the Chartboost ad SDK (ChartboostSDK): a cached rewarded video is there at once and completes when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string n) { name = n; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() { return name; }
		public override bool Equals(object o) { return o is CBLocation l && l.name == name; }
		public override int GetHashCode() { return name.GetHashCode(); }
	}

	public static class Chartboost
	{
		const int Reward = 1;
		internal static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void cacheRewardedVideo(CBLocation location)
		{
			Debug.Log("Chartboost.cacheRewardedVideo " + location);
			cached.Add(location);
			Engine.Later(() => didCacheRewardedVideo?.Invoke(location));
		}
		public static bool hasRewardedVideo(CBLocation location) { return cached.Contains(location); }
		public static void showRewardedVideo(CBLocation location)
		{
			Debug.Log("Chartboost.showRewardedVideo " + location);
			if (!cached.Contains(location)) return;
			// Plays no ad, unlike Chartboost: completion with the fixed Reward fires on a later
			// update, and the location stays cached.
			Engine.Later(() => {
				didCompleteRewardedVideo?.Invoke(location, Reward);
				didCacheRewardedVideo?.Invoke(location); // auto-cache: the next video is ready again
			});
		}
	}
}
