/*
 * Rethrows CommunicationException unchanged and wraps any other exception in a new exception of
 * its own type where possible. The original is always kept as the inner exception.
 */
using System;
using System.Reflection;
using BridaNia.Communication.Identity.Exceptions;

internal static class ExceptionHelper
{
    internal static void RethrowException(Exception exception)
    {
        if (exception is CommunicationException)
            throw exception;
        else
            throw WrapException(exception);
    }

    internal static Exception WrapException(Exception exception)
    {
        Exception defaultCall = new Exception(exception.Message, exception);
        try
        {
            // The type needs a public (string, Exception) constructor. If there is none, or it
            // throws, the plain Exception built above is returned instead.
            ConstructorInfo? constructorInfo = exception.GetType().GetConstructor(new[] { typeof(string), typeof(Exception) });
            
            if (constructorInfo is not null)
                return constructorInfo.Invoke(new object?[] { exception.Message, exception }) as Exception;

            return defaultCall;
        }
        catch
        {
            return defaultCall;
        }
    }
}
