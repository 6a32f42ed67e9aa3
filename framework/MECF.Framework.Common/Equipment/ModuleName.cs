/*
 * Lists the tool's modules and parses a name into one.
 */
using System;

namespace MECF.Framework.Common.Equipment
{
    public enum ModuleName
    {
        System,
        EFEM,
        EfemRobot,
        LP1,
        LP2,
        Aligner1,
        Aligner2,
        Cooling1,
        Cooling2,
        PMA,
        PMB,
    }

    public static class ModuleNameString
    {
        public static ModuleName ToEnum(string name)
        {
            // Case-sensitive; an unknown name throws, and "3" parses to LP1.
            return (ModuleName)Enum.Parse(typeof(ModuleName), name);
        }
    }
}
