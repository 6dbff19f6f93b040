/*
 * Numbers the value type of a preference item from 0 to 6.
 */
using System;

namespace Alrovia.Service.User
{
    public enum PreferenceItemType
    {
        None = 0,
        String = 1, 
        Boolean = 2, 
        Date = 3, 
        Integer = 4, 
        Double = 5, 
        StringList = 6
    }
}
