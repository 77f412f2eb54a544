/*
 * Defines the model object for an SAP consumed action and the factory kind that builds it. Its
 * three text settings are not held in fields: each property reads and writes a value kept by
 * SapActionDescriptor, through GetValue and SetValue on this instance. Child parameters are
 * created with this action as parent. Inputs are made as SapActionInput or
 * SapCallbackActionFlowInput, and outputs always as SapActionOutput, which keeps the typed
 * OutputParameters view castable. The nested Kind builds instances when loading, merging or
 * creating in a parent, and rejects any descriptor but the SAP action one.
 */
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Plugin.SAP.Enumerations;
using BridaNia.Model;
using System.Collections.Generic;
using System.Linq;
using System;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.SAP
{
    public interface ISapAction : IConsumedAction
    {
        String FunctionName { get; set; }
        String FunctionDescription { get; set; }
        String GroupName { get; set; }

        ISapActionInput CreateSapActionInput(string name, IKey key = null);
        ISapCallbackActionFlowInput CreateSapCallbackActionFlowInput(string name, IKey key = null);
        IEnumerable<ISapActionOutput> OutputParameters { get; }
        ISapActionOutput CreateOutputParameter(string name, IKey key = null);
    }

    internal sealed class SapAction : CustomAction, ISapAction
    {
        #region Constructor

        /// <summary>
        /// Key-only constructor, used by Kind when loading or merging an existing object; no parent
        /// or name is supplied on this path.
        /// </summary>
        private SapAction(ObjectKey key) : base(key, null)
        {
        }

        public SapAction(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Main constructor; it binds the object to the SapActionDescriptor singleton, whose
        /// properties back FunctionName, FunctionDescription and GroupName.
        /// </summary>
        [ModelAPIConstructor]
        internal SapAction(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SapActionDescriptor>.Instance)
        {
        }

        public SapAction(IUndoDeserializer reader) : base(reader) { }
        #endregion

        #region Properties

        /// <summary>
        /// Implemented explicitly, so these three properties are reachable only through an
        /// ISapAction reference, not on SapAction itself.
        /// </summary>
        string ISapAction.FunctionName
        {
            get { return SapActionDescriptor.FunctionNameProperty.GetValue(this); }
            set { SapActionDescriptor.FunctionNameProperty.SetValue(this, value); }
        }

        string ISapAction.FunctionDescription
        {
            get { return SapActionDescriptor.FunctionDescriptionProperty.GetValue(this); }
            set { SapActionDescriptor.FunctionDescriptionProperty.SetValue(this, value); }
        }

        string ISapAction.GroupName
        {
            get { return SapActionDescriptor.GroupNameProperty.GetValue(this); }
            set { SapActionDescriptor.GroupNameProperty.SetValue(this, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// ToObjectKey turns the optional key into the ObjectKey the constructor takes; the
        /// interface's default argument leaves it null when the caller gives none.
        /// </summary>
        ISapActionInput ISapAction.CreateSapActionInput(string name, IKey key)
        {
            return new SapActionInput(this, ToObjectKey(key), name);
        }

        ISapCallbackActionFlowInput ISapAction.CreateSapCallbackActionFlowInput(string name, IKey key)
        {
            return new SapCallbackActionFlowInput(this, ToObjectKey(key), name);
        }

        IEnumerable<ISapActionOutput> ISapAction.OutputParameters
        {
            // Cast throws InvalidCastException if any output is not an ISapActionOutput. ToList
            // returns a snapshot, so outputs added later do not appear in a list already returned.
            get { return ((IConsumedAction)this).OutputParameters.Cast<ISapActionOutput>().ToList(); }
        }

        ISapActionOutput ISapAction.CreateOutputParameter(string name, IKey key)
        {
            return new SapActionOutput(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Overrides the inherited factory so outputs made through the base path are also
        /// SapActionOutput; otherwise the Cast in OutputParameters could meet an output of another
        /// type.
        /// </summary>
        protected override IOutputParameter CreateOutputParameter(string name, IKey key)
        {
            return new SapActionOutput(this, ToObjectKey(key), name);
        }

        #endregion Methods

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomAction.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SapAction(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SapAction(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Example: passing the SapActionInput descriptor here throws
                // InvalidOperationException rather than building an action bound to the wrong
                // descriptor.
                if (customObjectDescriptor != CustomObjectDescriptor<SapActionDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                // No key is given here; only the loader and merge paths start from an existing
                // key.
                return new SapAction(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.SAP.SapAction"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SapActionDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(ISapAction); }
            }

            /// <summary>
            /// Shared singleton that ConcreteKind returns for every SapAction.
            /// </summary>
            public static readonly SapAction.Kind Instance = new SapAction.Kind();
        }
    }
}
