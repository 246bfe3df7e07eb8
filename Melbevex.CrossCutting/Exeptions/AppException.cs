using System;

namespace Melbevex.CrossCutting.Exeptions
{
    /// <summary>
    /// An error whose message is meant to be shown to the user.
    /// </summary>
    public class AppException : Exception
    {
        public AppException() { }

        public AppException(string message) : base(message) { }
    }
}
