/*
 * Numbers audio resource sources from 0 to 2, with Static as the default.
 */
namespace Alrovia.Service.User
{
	internal enum AudioResourceType
	{
		Static = 0,
		Dynamic = 1,
		Tts = 2,
	}	
}
