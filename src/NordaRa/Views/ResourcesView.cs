using NordaRa.Interfaces.Views;
using NordaRa.Models;

namespace NordaRa.Views
{
    /// <summary>
    /// The Resources tab: the vendor's page under the ResourcesPage setting.
    /// </summary>
    public class ResourcesView : DynamicPageView, IResourcesView
    {
        public ResourcesView()
            : base(DynamicServerPageKeysEnum.ResourcesPage)
        {
        }
    }
}
