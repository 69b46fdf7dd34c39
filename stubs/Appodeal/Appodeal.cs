// Stand-in for the Appodeal ad service: no network, nothing paid; shows are counted per ad type.
using System.Collections.Generic;

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public static int adTypes;
		public static readonly Dictionary<int, int> shows = new Dictionary<int, int>();

		public static void confirm(int adType)
		{
		}

		public static void initialize(string key, int types)
		{
			adTypes = types;
		}

		// Ads are "loaded" at once for every type the service was initialized with.
		public static bool isLoaded(int adType)
		{
			return (adTypes & adType) != 0;
		}

		public static bool show(int adType)
		{
			int n;
			shows.TryGetValue(adType, out n);
			shows[adType] = n + 1;
			System.Console.WriteLine("Appodeal: ad of type " + adType + " shown");
			return true;
		}
	}
}
