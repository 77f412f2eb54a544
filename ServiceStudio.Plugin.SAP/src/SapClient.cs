/*
 * Defines the model object for an SAP client integration, a CustomClient bound to the
 * SapClientDescriptor singleton. A nested kind class acts as factory during load, merge and
 * insertion under a parent, and ConcreteKind returns its shared instance. Every connection,
 * pooling and login setting is read and written through a typed property object on the descriptor,
 * so this class holds no fields of its own. The Actions and Structures views cast the base
 * collections to their SAP interfaces. The create methods produce CustomSapAction and SapStructure
 * children parented to this client, which keeps those casts valid for children made here.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using System;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Plugin.SAP.Enumerations;
using System.Collections.Generic;
using System.Linq;

internal sealed class SapClient : CustomClient, ISapClient
{
    /// <summary>
    /// Factory for SapClient objects; the loader and merge paths build from a key alone,
    /// CreateInstanceInParent from a parent and name.
    /// </summary>
    public class SapClientKind : CustomClient.Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new SapClient(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new SapClient(key);
        }

        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            // Reference comparison with the descriptor singleton; a different descriptor throws
            // rather than creating a client described by the wrong schema.
            if (customObjectDescriptor != CustomObjectDescriptor<SapClientDescriptor>.Instance)
            {
                throw new InvalidOperationException("This function should only be used for SapClient instances.");
            }
            // A null ObjectKey is passed, so the client is created under the parent by name alone.
            return new SapClient(parent, null, name);
        }
        protected override string ConcreteClassTagName { get { return "sapClient"; } }
        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return CustomObjectDescriptor<SapClientDescriptor>.Instance;
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapClient);
            }
        }

        /// <summary>
        /// Single kind instance shared by all SapClient objects through ConcreteKind.
        /// </summary>
        public static readonly SapClient.SapClientKind Instance = new SapClient.SapClientKind();
    }

    /// <summary>
    /// Reached only from the kind's loader and merge methods, which have a key but no parent or
    /// name.
    /// </summary>
    private SapClient(ObjectKey key) : base(key, null)
    {
    }

    public SapClient(AbstractObject parent, string name) : this(parent, null, name) { }

    /// <summary>
    /// Ties the client to the descriptor singleton; key is null when called from the public
    /// two-argument constructor or CreateInstanceInParent.
    /// </summary>
    [ModelAPIConstructor]
    internal SapClient(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SapClientDescriptor>.Instance) { }
    public SapClient(IUndoDeserializer undoDeserializer) : base(undoDeserializer) { }

    /// <summary>
    /// All ISapClient settings follow one pattern: cast the descriptor property to
    /// Property&lt;T&gt; and call GetValue or SetValue with this object. A property whose runtime
    /// type differs from the cast throws InvalidCastException.
    /// </summary>
    string ISapClient.AppServerHost
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.AppServerHostProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.AppServerHostProperty).SetValue(this, value);
        }
    }

    string ISapClient.SystemId
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.SystemIdProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.SystemIdProperty).SetValue(this, value);
        }
    }

    string ISapClient.InstanceNumber
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.InstanceNumberProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.InstanceNumberProperty).SetValue(this, value);
        }
    }

    string ISapClient.SAPRouter
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.SAPRouterProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.SAPRouterProperty).SetValue(this, value);
        }
    }

    string ISapClient.Client
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.ClientProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.ClientProperty).SetValue(this, value);
        }
    }

    string ISapClient.Codepage
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.CodepageProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.CodepageProperty).SetValue(this, value);
        }
    }

    string ISapClient.Language
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.LanguageProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.LanguageProperty).SetValue(this, value);
        }
    }

    string ISapClient.AliasUser
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.AliasUserProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.AliasUserProperty).SetValue(this, value);
        }
    }

    string ISapClient.User
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.UserProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.UserProperty).SetValue(this, value);
        }
    }

    /// <summary>
    /// Stored and returned as a plain string through the descriptor property, in the same way as
    /// the other text settings.
    /// </summary>
    string ISapClient.Password
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.PasswordProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.PasswordProperty).SetValue(this, value);
        }
    }

    string ISapClient.SAPSSOTicket
    {
        get
        {
            return ((Property<string>)SapClientDescriptor.SAPSSOTicketProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapClientDescriptor.SAPSSOTicketProperty).SetValue(this, value);
        }
    }

    /// <summary>
    /// The pooling and timing settings are int?, so reads can return null and callers must handle a
    /// missing value.
    /// </summary>
    int? ISapClient.PoolSize
    {
        get
        {
            return ((Property<int?>)SapClientDescriptor.PoolSizeProperty).GetValue(this);
        }

        set
        {
            ((Property<int?>)SapClientDescriptor.PoolSizeProperty).SetValue(this, value);
        }
    }

    int? ISapClient.PeakLimit
    {
        get
        {
            return ((Property<int?>)SapClientDescriptor.PeakLimitProperty).GetValue(this);
        }

        set
        {
            ((Property<int?>)SapClientDescriptor.PeakLimitProperty).SetValue(this, value);
        }
    }

    int? ISapClient.IdleCheckTime
    {
        get
        {
            return ((Property<int?>)SapClientDescriptor.IdleCheckTimeProperty).GetValue(this);
        }

        set
        {
            ((Property<int?>)SapClientDescriptor.IdleCheckTimeProperty).SetValue(this, value);
        }
    }

    int? ISapClient.PoolIdleTimeout
    {
        get
        {
            return ((Property<int?>)SapClientDescriptor.PoolIdleTimeoutProperty).GetValue(this);
        }

        set
        {
            ((Property<int?>)SapClientDescriptor.PoolIdleTimeoutProperty).SetValue(this, value);
        }
    }

    int? ISapClient.MaxPoolWaitTime
    {
        get
        {
            return ((Property<int?>)SapClientDescriptor.MaxPoolWaitTimeProperty).GetValue(this);
        }

        set
        {
            ((Property<int?>)SapClientDescriptor.MaxPoolWaitTimeProperty).SetValue(this, value);
        }
    }

    /// <summary>
    /// Uses the DefaultValueBehavior enum type instead of string, so the cast targets
    /// Property&lt;DefaultValueBehavior&gt;.
    /// </summary>
    DefaultValueBehavior ISapClient.DefaultValueBehavior
    {
        get
        {
            return ((Property<DefaultValueBehavior>)SapClientDescriptor.DefaultValueBehaviorProperty).GetValue(this);
        }

        set
        {
            ((Property<DefaultValueBehavior>)SapClientDescriptor.DefaultValueBehaviorProperty).SetValue(this, value);
        }
    }

    /// <summary>
    /// Each action from the base IClient list is cast to ISapAction and copied into a list, so a
    /// non-SAP action throws InvalidCastException when this property is read.
    /// </summary>
    IEnumerable<ISapAction> ISapClient.Actions
    {
        get { return Enumerable.ToList(Enumerable.Cast<ISapAction>(((IClient)this).Actions)); }
    }

    /// <summary>
    /// Builds a CustomSapAction, which is what the Actions cast expects for actions added through
    /// this method.
    /// </summary>
    ISapAction ISapClient.CreateAction(string name, IKey key)
    {
        return new CustomSapAction(this, AbstractObject.ToObjectKey(key), name);
    }

    /// <summary>
    /// Reads the base IIntegration structures, casts each to ISapStructure and copies them into a
    /// list; any structure without that interface throws on read.
    /// </summary>
    IEnumerable<ISapStructure> ISapClient.Structures
    {
        get { return Enumerable.ToList(Enumerable.Cast<ISapStructure>(((IIntegration)this).Structures)); }
    }

    /// <summary>
    /// Produces SapStructure, so structures created here satisfy the Structures cast.
    /// </summary>
    ISapStructure ISapClient.CreateStructure(string name, IKey key)
    {
        return new SapStructure(this, AbstractObject.ToObjectKey(key), name);
    }

    protected override AbstractObjectKind ConcreteKind { get { return SapClientKind.Instance; } }
}
