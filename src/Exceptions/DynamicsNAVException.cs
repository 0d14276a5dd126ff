using System;

namespace ObroTra.Exceptions
{
    /// <summary>
    /// The back-office service answered an error; Message is the service's message.
    /// </summary>
    public class DynamicsNAVException : Exception
    {
        public DynamicsNAVException(string message) : base(message)
        {
        }
    }
}
