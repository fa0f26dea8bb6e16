/*
 * Lists connection authentication choices: none, Windows, or SQL Server, numbered 0 to 2.
 */
namespace NordaRa.Models
{
    public enum AuthenticationType
    {
        None = 0,
        Windows = 1,
        SQLServer = 2

    }
}
