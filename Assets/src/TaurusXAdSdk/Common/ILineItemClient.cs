/*
 * Reads one line item's settings: its network, priority, eCPM, banner size and refresh interval,
 * timeouts, header-bidding flag, string-pair server extras and owning ad unit.
 */
using System.Collections.Generic;
using TaurusXAdSdk.Api;

namespace TaurusXAdSdk.Common {
public interface ILineItemClient {
	string GetName ();
	Network GetNetwork ();
	int GetPriority ();
	float GetEcpm ();
	BannerAdSize GetBannerAdSize ();
	int GetBannerRefreshInterval ();
	int GetRequestTimeOut ();
	bool IsHeaderBidding ();
	int GetHeaderBiddingTimeOut ();
	Dictionary<string, string> GetServerExtras ();
	AdUnit GetAdUnit ();

}

}
