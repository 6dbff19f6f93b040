namespace Alrovia.Service.User
{
	/// <summary>
	/// Unavailable is 0, so an unset FeatureStatus reads as unavailable rather than available.
	/// </summary>
	public enum FeatureStatus
	{
		Unavailable = 0,  	// A feature is not available any more.
		NeedPurchase = 1, 	// A feature is temporarily not available due to the user's subscription status. The user need to purchase the subscription to use it.
		Available = 2 		// A feature is available.
	}
}
