/*
 * Reports internet as available whenever reachability is anything but NotReachable.
 */
using UnityEngine;

public static class SkeletonIRVExample
{
	public static bool HasInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
