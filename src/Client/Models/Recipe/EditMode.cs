using System.Windows;
using MECF.Framework.Common.CommonData;
using Torrozo.Core.Common;
using Torrozo.Core.UI.Windows;
using Torrozo.Core.WCF.Persist;
using RecipeEditorLib;
using MECF.Framework.UI.Core.Utility;
using System.Windows.Media.Media3D;
using Torrozo.Core.Util;
using MECF.Framework.Common.SubstrateTrackings;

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
