/*
 * Chartboost ad callbacks, each tagged with the ad's location; a failure also carries the error.
 */
using ChartboostSDK;

public interface IBannerDispatcher
{
	void OnShow(CBLocation location);
	void OnDissmised(CBLocation location);
	void OnClose(CBLocation location);
	void OnClick(CBLocation location);
	void OnFail(CBLocation location, CBImpressionError error);
}
