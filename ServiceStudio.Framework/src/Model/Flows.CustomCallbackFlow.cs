/*
 * Exposes a plugin callback flow through the IFlow, IAction, IActionSignature and IPluginCallback
 * interfaces, using explicit interface members that forward to the flow's own properties and
 * methods. Each collection property wraps the flow's collection in a new SequenceOfModelObjects,
 * given a delegate that reads the collection and a per-item conversion. Creating a node or a local
 * variable is done directly, but creating an input or output parameter goes to virtual methods
 * that throw unless a subclass overrides them.
 */
using System;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Scope;

namespace ServiceStudio.Model;

/// <summary>
/// Constains flow definitions
/// </summary>
public static partial class Flows
{
    /// <summary>
    /// Flow of class <c>CustomCallbackFlow</c>.
    /// </summary>
    [Obsolete("This type should only be used on plugins code, in the context of a plugin callback flow.")]
    public partial class CustomCallbackFlow : AbstractCustomActionFlow, BridaNia.Model.Logic.Integrations.IPluginCallback
    {
        string BridaNia.Model.IFlow.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
        string BridaNia.Model.IFlow.Description { get => Description; set => Description = value; }
        string BridaNia.Model.IFlow.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
        System.DateTime BridaNia.Model.IFlow.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
        string BridaNia.Model.IFlow.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
        System.DateTime BridaNia.Model.IFlow.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
        /// <summary>
        /// Forwards to the GetTextResourcesIds extension on this flow instead of reading
        /// TextResources directly.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> BridaNia.Model.IFlow.TextResourcesIds => this.GetTextResourcesIds();
        ISequence<IMetadata> IFlow.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
        /// <summary>
        /// When TextResources is null, an empty collection is returned instead.
        /// </summary>
        System.Collections.Generic.IEnumerable<ITextResource> IFlow.TextResources => this.TextResources?.Resources ?? [];
        T IFlow.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, default, name, managedBy);
        /// <summary>
        /// The interface's Culture value is turned into a CultureInfo with ToCultureInfo before the
        /// call is forwarded.
        /// </summary>
        void IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        void IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);


        /// <summary>
        /// Items are converted with a hard cast, so an item that does not implement IInputParameter
        /// throws InvalidCastException. The signature view below uses OfType instead and silently
        /// drops such items.
        /// </summary>
        ISequence<IInputParameter> BridaNia.Model.Logic.IAction.InputParameters => new SequenceOfModelObjects<IInputParameter, Variables.CustomActionInput>(() => InputParameters, c => (IInputParameter)c);
        ISequence<ILocalVariable> BridaNia.Model.Logic.IAction.LocalVariables => new SequenceOfModelObjects<ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);
        /// <summary>
        /// OfType filters the nodes, so nodes that do not implement IActionNode are left out of
        /// this view.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.IAction.Nodes => Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
        ISequence<IOutputParameter> BridaNia.Model.Logic.IAction.OutputParameters => new SequenceOfModelObjects<IOutputParameter, Variables.CustomActionOutput>(() => OutputParameters, c => (IOutputParameter)c);
        /// <summary>
        /// Throws NotImplementedException unless a subclass overrides it.
        /// IAction.CreateInputParameter, on the next line, depends entirely on that override, and
        /// CreateOutputParameter follows the same pattern.
        /// </summary>
        protected virtual IInputParameter CreateInputParameter(string name, IKey key) => throw new System.NotImplementedException($"This method must be overriden");
        IInputParameter BridaNia.Model.Logic.IAction.CreateInputParameter(string name, IKey key) => CreateInputParameter(name, key);
        ILocalVariable BridaNia.Model.Logic.IAction.CreateLocalVariable(string name, IKey key) => new Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
        /// <summary>
        /// The interface key is converted with AbstractObject.ToObjectKey, and the caller receives
        /// the node as returned by AtDefaultPosition.
        /// </summary>
        T BridaNia.Model.Logic.IAction.CreateNode<T>(string name, IKey key) => API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
        protected virtual IOutputParameter CreateOutputParameter(string name, IKey key) => throw new System.NotImplementedException($"This method must be overriden");
        IOutputParameter BridaNia.Model.Logic.IAction.CreateOutputParameter(string name, IKey key) => CreateOutputParameter(name, key);
        System.Collections.Generic.IEnumerable<IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters => InputParameters.OfType<IInputParameterSignature>();
        System.Collections.Generic.IEnumerable<IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters => OutputParameters.OfType<IOutputParameterSignature>();

        ISequence<IExtendedProperty> BridaNia.Model.Logic.Integrations.IPluginCallback.ExtendedProperties => new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);
    }
}
