using NordaRa.Interfaces.Views;
using NordaRa.Models;

namespace NordaRa.Views
{
    /// <summary>
    /// The MoreFreeTools tab: the vendor's page under the MoreFreeToolsPage setting.
    /// </summary>
    public class MoreFreeToolsView : DynamicPageView, IMoreFreeToolsView
    {
        public MoreFreeToolsView()
            : base(DynamicServerPageKeysEnum.MoreFreeToolsPage)
        {
        }
    }
}
