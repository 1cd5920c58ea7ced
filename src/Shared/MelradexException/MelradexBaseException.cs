/*
 * Exception type that only passes a message and an inner exception to its base.
 */
using System;

namespace Melradex.Shared.MelradexException
{
    public class MelradexBaseException : Exception
    {
        public MelradexBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
