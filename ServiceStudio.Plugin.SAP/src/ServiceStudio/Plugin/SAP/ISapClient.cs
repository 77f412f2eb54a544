/*
 * Client contract holding connection and login settings as strings, along with nullable pool and
 * timeout integers. It exposes its actions and structures as read-only sequences, each paired with
 * a factory method that takes an optional name and key.
 */
using System.Collections.Generic;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model;

namespace ServiceStudio.Plugin.SAP;

public interface ISapClient : IClient
{
    string AppServerHost
    {
        get;
        set;
    }
    string SystemId
    {
        get;
        set;
    }
    string InstanceNumber
    {
        get;
        set;
    }
    string SAPRouter
    {
        get;
        set;
    }
    string Client
    {
        get;
        set;
    }
    string Codepage
    {
        get;
        set;
    }
    string Language
    {
        get;
        set;
    }
    string AliasUser
    {
        get;
        set;
    }
    string User
    {
        get;
        set;
    }
    string Password
    {
        get;
        set;
    }
    string SAPSSOTicket
    {
        get;
        set;
    }
    /// <summary>
    /// These values are nullable, so an unset setting stays distinct from zero.
    /// </summary>
    int? PoolSize
    {
        get;
        set;
    }
    int? PeakLimit
    {
        get;
        set;
    }
    int? IdleCheckTime
    {
        get;
        set;
    }
    int? PoolIdleTimeout
    {
        get;
        set;
    }
    int? MaxPoolWaitTime
    {
        get;
        set;
    }
    /// <summary>
    /// This property is not nullable, so an unassigned value reads as Send, the enum's zero member.
    /// </summary>
    global::ServiceStudio.Plugin.SAP.Enumerations.DefaultValueBehavior DefaultValueBehavior
    {
        get;
        set;
    }
    /// <summary>
    /// The sequence has no setter or add method, so CreateAction and CreateStructure are the only
    /// creation members here.
    /// </summary>
    IEnumerable<ISapAction> Actions
    {
        get;
    }
    ISapAction CreateAction(string name = null, IKey key = null);
    IEnumerable<ISapStructure> Structures
    {
        get;
    }
    ISapStructure CreateStructure(string name = null, IKey key = null);
}
