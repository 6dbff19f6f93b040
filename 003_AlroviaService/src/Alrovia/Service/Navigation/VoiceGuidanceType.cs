/*
 * Numbers guidance prompt kinds; PrepareAction aliases Prepare at 2, while PrepareActionFar has
 * its own value, 4.
 */
using System;

namespace Alrovia.Service.Navigation
{
    public enum VoiceGuidanceType
    {
        Default = 0,
        Info = 1,
        Prepare = 2,
        Action = 3,
        Unknown = Default, // no guidance played yet
        PrepareAction = Prepare,
        PrepareActionFar = 4,
    }
}
