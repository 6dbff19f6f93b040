/*
 * Holds one internal constant, 1 << 16, which equals 65536.
 */
using Alrovia.Data;
using Alrovia.Data.Serializer;
using Alrovia.Foundation;

namespace Alrovia.Service.User
{
    internal class AudioManager
    {
        internal const int STATIC_DYNAMIC_AUDIO_CRITICAL = 1 << 16;


    }
}
