/*
 * Wraps a server connection failure as an application exception and, while being constructed,
 * writes its message prefixed with the type name as an error to the TracerX logger resolved from
 * the app container.
 */
using TracerX;
using NordaRa.Helper;

namespace NordaRa.Exceptions
{
    public class ConnectToServerException : System.ApplicationException
    {
        public ConnectToServerException(string exceptionMessage)
            : base(exceptionMessage)
        {
            TracerX.Logger logger = MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger))
                as TracerX.Logger;
            logger.Error("ConnectToServerException - " + exceptionMessage);
        }

        public ConnectToServerException(string exceptionMessage, System.Exception ex)
            : base(exceptionMessage, ex)
        {
            TracerX.Logger logger = MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger))
                as TracerX.Logger;
            // The inner exception is logged by its stack trace alone, next to this exception's
            // message.
            logger.Error("ConnectToServerException - " + exceptionMessage, ex.StackTrace);
        }
    }
}
