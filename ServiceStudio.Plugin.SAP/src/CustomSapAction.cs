/*
 * Represents an SAP action in the model as a custom action whose function name, description and
 * group are read and written through static properties on SapActionDescriptor, with no fields of
 * its own. It creates its own children: inputs, callback flow inputs and outputs, each built with
 * this action as parent. The nested SapActionKind is the factory the model uses to build instances
 * when loading, merging or adding to a parent. Loading and merging build an object from its key
 * alone, while adding to a parent first checks that the SAP action descriptor singleton was
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Undo;

internal sealed class CustomSapAction : CustomAction, ISapAction
{
    /// <summary>
    /// Used only by SapActionKind's loader and merge factories: builds the object from its key
    /// alone with a null descriptor, leaving parent and name unset here.
    /// </summary>
    private CustomSapAction(ObjectKey key)
        : base(key, (CustomObjectDescriptor)null)
    {
    }

    /// <summary>
    /// Delegates with a null key to the constructor below that attaches the SAP action descriptor.
    /// </summary>
    public CustomSapAction(AbstractObject parent, string name)
        : this(parent, null, name)
    {
    }

    /// <summary>
    /// Attaches the SapActionDescriptor singleton; both the public two-argument constructor and
    /// CreateInstanceInParent end up here.
    /// </summary>
    [ModelAPIConstructor]
    internal CustomSapAction(AbstractObject parent, ObjectKey key, string name)
        : base(parent, key, name, CustomObjectDescriptor<SapActionDescriptor>.Instance)
    {
    }

    /// <summary>
    /// Used when the undo system rebuilds the object; nothing SAP-specific is set in this
    /// constructor.
    /// </summary>
    public CustomSapAction(IUndoDeserializer deserializer)
        : base(deserializer)
    {
    }

    /// <summary>
    /// Each of the three explicit ISapAction properties passes this object to a static property on
    /// SapActionDescriptor, which holds the value.
    /// </summary>
    string ISapAction.FunctionName
    {
        get
        {
            return SapActionDescriptor.FunctionNameProperty.GetValue(this);
        }
        set
        {
            SapActionDescriptor.FunctionNameProperty.SetValue(this, value);
        }
    }
    string ISapAction.FunctionDescription
    {
        get
        {
            return SapActionDescriptor.FunctionDescriptionProperty.GetValue(this);
        }
        set
        {
            SapActionDescriptor.FunctionDescriptionProperty.SetValue(this, value);
        }
    }
    string ISapAction.GroupName
    {
        get
        {
            return SapActionDescriptor.GroupNameProperty.GetValue(this);
        }
        set
        {
            SapActionDescriptor.GroupNameProperty.SetValue(this, value);
        }
    }

    /// <summary>
    /// The API-level IKey is converted to an ObjectKey, and the new input is parented to this
    /// action.
    /// </summary>
    ISapActionInput ISapAction.CreateSapActionInput(string name, IKey key)
    {
        return new CustomSapActionInput(this, AbstractObject.ToObjectKey(key), name);
    }

    ISapCallbackActionFlowInput ISapAction.CreateSapCallbackActionFlowInput(string name, IKey key)
    {
        return new SapCallbackActionFlowInput(this, AbstractObject.ToObjectKey(key), name);
    }

    /// <summary>
    /// Casts every inherited output parameter to ISapActionOutput and copies them into a new list,
    /// so callers get a snapshot; an output that is not an ISapActionOutput would throw
    /// InvalidCastException here.
    /// </summary>
    IEnumerable<ISapActionOutput> ISapAction.OutputParameters
    {
        get
        {
            return ((IConsumedAction)this).OutputParameters.Cast<ISapActionOutput>().ToList();
        }
    }

    ISapActionOutput ISapAction.CreateOutputParameter(string name, IKey key)
    {
        return new CustomSapActionOutput(this, AbstractObject.ToObjectKey(key), name);
    }

    /// <summary>
    /// Builds the same SAP output type as the explicit ISapAction method, so outputs made through
    /// this override pass the cast in OutputParameters.
    /// </summary>
    protected override IOutputParameter CreateOutputParameter(string name, IKey key)
    {
        return new CustomSapActionOutput(this, AbstractObject.ToObjectKey(key), name);
    }

    protected override AbstractObjectKind ConcreteKind
    {
        get
        {
            return SapActionKind.SharedInstance;
        }
    }

    public class SapActionKind : CustomAction.Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new CustomSapAction(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new CustomSapAction(key);
        }

        /// <summary>
        /// Only the SapActionDescriptor singleton is accepted, compared by reference; any other
        /// descriptor object throws InvalidOperationException with a message looked up by number.
        /// </summary>
        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SapActionDescriptor>.Instance))
            {
                throw new InvalidOperationException(StringLookup.GetString(1990));
            }
            return new CustomSapAction(parent, null, name);
        }

        protected override string ConcreteClassTagName
        {
            get
            {
                return StringLookup.GetString(1813);
            }
        }

        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return CustomObjectDescriptor<SapActionDescriptor>.Instance;
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapAction);
            }
        }

        /// <summary>
        /// The single kind object that ConcreteKind returns for every CustomSapAction.
        /// </summary>
        public static readonly SapActionKind SharedInstance = new SapActionKind();
    }
}
