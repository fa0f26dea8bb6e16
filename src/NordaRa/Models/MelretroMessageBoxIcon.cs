/*
 * Defines the message box's three icons and four button sets, each numbered from 0.
 */
namespace NordaRa.Models
{
    public enum MelretroMessageBoxIcon
    { 
        Info = 0,
        Warning = 1,
        Error = 2
    }

    public enum MelretroMessageBoxButtonCaption
    {
        OK = 0,
        OKCancel =1,
        DeleteIgnore = 2,
       YesNo = 3  

    }
}
