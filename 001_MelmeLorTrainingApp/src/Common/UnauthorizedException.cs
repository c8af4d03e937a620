/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace MelmeLor.Training.App.Common
{
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message) : base(message)
        {
        }
    }
}
