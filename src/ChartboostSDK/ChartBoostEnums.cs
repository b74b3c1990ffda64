/*
 * Defines level types numbered upward from the first value, and status bar behaviors Ignore,
 * RespectButtons and Respect as zero to two.
 */
using UnityEngine;
using MiniJSON;

namespace ChartboostSDK
{
    public enum CBLevelType
    {
        // Each value maps to an integer 1 - 5
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA,          
        CHARACTER_LEVEL,
        OTHER_SEQUENTIAL, 
        OTHER_NONSEQUENTIAL 
    };

    public enum CBStatusBarBehavior
    {
        Ignore = 0,
        RespectButtons = 1,
        Respect = 2
    };
}    
