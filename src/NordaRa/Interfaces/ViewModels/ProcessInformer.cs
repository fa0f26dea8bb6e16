/*
 * Declares ProcessInformer, a delegate that takes no arguments and returns nothing.
 */
namespace NordaRa.Interfaces.ViewModels
{
    public delegate void ProcessInformer();
}
