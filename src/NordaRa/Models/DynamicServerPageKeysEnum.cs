/*
 * Numbers three page keys, level-up, resources and more free tools, 0 to 2.
 */
namespace NordaRa.Models
{
    public enum DynamicServerPageKeysEnum
    {
        LevelUpPage = 0,
        ResourcesPage = 1,
        MoreFreeToolsPage = 2
    }
}
