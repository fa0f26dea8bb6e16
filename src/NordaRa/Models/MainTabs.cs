/*
 * Numbers the four main window tabs, Dashboard at 0, for ShowTab.
 */
namespace NordaRa.Models
{
    public enum MainTabs
    {
        Dashboard = 0,
        LevelUp = 1,
        Resources = 2,
        MoreFreeTools = 3
    }
}
