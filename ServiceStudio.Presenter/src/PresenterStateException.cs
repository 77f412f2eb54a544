/*
 * Presenter state error type, carrying only a message.
 */
using BridaNia.RuntimeCommon.ObfuscationProperties;
using System;

[DoNotObfuscate]
class PresenterStateException : InvalidOperationException
{
    public PresenterStateException(string message)
        : base(message)
    { }
}
