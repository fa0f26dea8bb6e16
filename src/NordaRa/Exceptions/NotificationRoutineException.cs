/*
 * Represents a failure in a notification routine; each constructor also logs the message, prefixed
 * with the type name, as an error through the TracerX logger resolved from the app container.
 */
using System;
using TracerX;
using NordaRa.Helper;

namespace NordaRa.Exceptions
{
    public class NotificationRoutineException : ApplicationException
    {
        public NotificationRoutineException(String exceptionMessage)
            : base(exceptionMessage)
        {
            TracerX.Logger logger = MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger)) 
                as TracerX.Logger;
            logger.Error("NotificationRoutineException - " + exceptionMessage);
        }

        public NotificationRoutineException(String exceptionMessage, Exception ex)
            : base(exceptionMessage, ex)
        {
            TracerX.Logger logger = MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger))
                as TracerX.Logger;
            // The inner exception is logged by its stack trace alone, next to the outer message.
            logger.Error("NotificationRoutineException - " + exceptionMessage, ex.StackTrace);
        }
    }
}
