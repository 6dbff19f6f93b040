/*
 * Distinguishes audio data at 0 from audio rules at 1.
 */
namespace Alrovia.Service.User
{
	public enum AudioType
	{
        Audio = 0,
        AudioRule = 1
	}
}
