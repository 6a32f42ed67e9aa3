/*
 * Names value types for system config items, with Unknown as zero.
 */
namespace VirgoUI.Client.Models.Utility.SystemConfig
{
    public enum DataType
    {
        Unknown,
        Int,
        Enum,
        Double,
        Bool,
        String
    }
}
