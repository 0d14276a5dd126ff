using System;

namespace ObroTra.Exceptions
{
    /// <summary>
    /// The back-office service refused the call (401 or 403).
    /// </summary>
    public class ServiceAuthenticationException : Exception
    {
        public ServiceAuthenticationException(string content) : base(content)
        {
        }
    }
}
