using NordaRa.Interfaces.Views;
using NordaRa.Models;

namespace NordaRa.Views
{
    /// <summary>
    /// The LevelUp tab: the vendor's page under the LevelUpPage setting.
    /// </summary>
    public class LevelUpView : DynamicPageView, ILevelUpView
    {
        public LevelUpView()
            : base(DynamicServerPageKeysEnum.LevelUpPage)
        {
        }
    }
}
