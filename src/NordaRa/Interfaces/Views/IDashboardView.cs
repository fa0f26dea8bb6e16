/*
 * Declares the dashboard view: a visibility flag and database combo filling.
 */
namespace NordaRa.Interfaces.Views
{
    public interface IDashboardView
    {
        bool MakeVisible { get; set; }
        void PopulateDataBaseCombo();
    }
}
