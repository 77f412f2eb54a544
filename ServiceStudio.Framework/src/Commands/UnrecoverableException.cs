/*
 * Exception that, when constructed, flags every given eSpace's Oml to load in recover mode next
 * time.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model;

namespace ServiceStudio.Commands;

public class UnrecoverableException : Exception
{
    public UnrecoverableException(Exception innerException, IEnumerable<ESpace> eSpaces)
        : base("Unrecoverable Exception", innerException)
    {
        foreach (var eSpace in eSpaces)
        {
            eSpace.Oml.ForceRecoverModeOnNextLoad();
        }
    }
}
