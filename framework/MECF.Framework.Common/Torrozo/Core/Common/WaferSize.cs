/*
 * Wafer sizes as enum values, named WS followed by a number.
 */
namespace Torrozo.Core.Common
{
    public enum WaferSize
    {
        WS0,
        WS3,
        WS4,
        WS6,
        WS8,
        WS12,
        WS150,
        WS159,
    }
}
