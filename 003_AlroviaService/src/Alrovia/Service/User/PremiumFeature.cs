namespace Alrovia.Service.User
{
	/// <summary>
	/// Premium feature: Traffic, Camera, Voice, Tbt, Commute
	/// </summary>
	public enum PremiumFeature
	{
		// Not linked to subscription/sept features [Traffic, TurnbyTurn] but should ask if it's allowed by server
		Traffic = 0, 
		// Subscription/Sept Control features
		TrafficCamera = 1,  
		VoiceCommand = 2,
		// Not linked to subscription/sept features but should ask if it's allowed by server
		TurnbyTurn = 3,
		Commute = 4,
		// Names the pages use for the same server features
		TurnByTurn = TurnbyTurn,
		/// <summary>
		/// Aliases share a value, so a switch accepts only one case per value.
		/// </summary>
		DynamicNavigation = TurnbyTurn,
		Navigation = TurnbyTurn,
		VoicePrompt = TurnbyTurn,
		Hybrid_Maps = TurnbyTurn,
		VOICECOMMAND = VoiceCommand,
		PF_VOICE_COMMAND = VoiceCommand,
		// No server feature stands behind these
		StaticRoute = 5,
		NoAds = 6
	}	
}
