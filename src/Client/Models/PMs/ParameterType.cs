/*
 * Lists the three kinds of parameter used by the PM models, Default, Share and DropDownList,
 * numbered 0 to 2.
 */
using Torrozo.Core.Common;
using QueryDataClient = MECF.Framework.Common.DataCenter.QueryDataClient;
using QueryDataClientService = Torrozo.Core.Util.Singleton<MECF.Framework.Common.DataCenter.QueryDataClient>;

namespace VirgoUI.Client.Models.PMs
{
    public enum ParameterType
    {
        Default,
        Share,
        DropDownList

    }
}
