/*
 * Names the recipe editing modes, with None as the zero default.
 */
using System.Windows;
using MECF.Framework.Common.CommonData;
using Torrozo.Core.Common;
using System.Windows.Media.Media3D;
using Torrozo.Core.Util;

namespace VirgoUI.Client.Models.Recipe
{
    public enum EditMode
    {
        None,
        New,
        ReName,
        Edit,
        Normal
    }
}
