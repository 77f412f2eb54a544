/*
 * Checks a code and password pair, returning true when access is granted.
 */
using System;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Framework
{
    public interface IProtectedResourcesAccessService
    {
        bool Authorize(String code, String password);
    }
}
