/*
 * Exposes UserException through the IUserException and BridaNia IException interfaces, using
 * explicit implementations that forward to the class's own members. Audit fields are passed
 * straight through. The name goes through SetName, metadata is wrapped in a sequence view, and
 * translation calls convert their arguments before delegating. Because these members are explicit,
 * they can be reached only through an interface reference.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Logic;
    using BridaNia.MetaModel.Enumerations;
    using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Presenter;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;

    public sealed partial class UserException : AbstractException, IUserException, IObjectWithChangeTracking, BridaNia.Model.Logic.IException, IUserRaisableException
    {
        /// <summary>
        /// A new wrapper is built on each get. Metadata is passed as a lambda rather than as a
        /// value, and the identity conversion c =&gt; c serves each AbstractMetadata as an
        /// IMetadata.
        /// </summary>
        ISequence<IMetadata> BridaNia.Model.Logic.IException.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); } }
        /// <summary>
        /// Delegates to ModelFactory.Create with this exception as the first argument and null as
        /// the second, passing name and managedBy through unchanged.
        /// </summary>
        T BridaNia.Model.Logic.IException.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }
        string IUserException.CreatedBy { get { return this.CreatedBy; } set { this.CreatedBy = value; } }
        string IUserException.LastMergedBy { get { return this.LastMergedBy; } set { this.LastMergedBy = value; } }
        System.DateTime IUserException.LastMergedDate { get { return this.LastMergedDate; } set { this.LastMergedDate = value; } }
        string IUserException.LastModifiedBy { get { return this.LastModifiedBy; } set { this.LastModifiedBy = value; } }
        System.DateTime IUserException.LastModifiedDate { get { return this.LastModifiedDate; } set { this.LastModifiedDate = value; } }
        /// <summary>
        /// A set calls SetName instead of assigning the Name property directly.
        /// </summary>
        string IUserException.Name { get { return this.Name; } set { SetName(value); } }
        System.Collections.Generic.IEnumerable<string> IUserException.TextResourcesIds { get { return GetTextResourcesIds(); } }
        /// <summary>
        /// Returns an empty sequence, not null, when TextResources or its Resources is null.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> IUserException.TextResources { get { return TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
        /// <summary>
        /// Converts the model Culture with ToCultureInfo before calling the class's own
        /// CreateOrUpdateTranslation.
        /// </summary>
        void IUserException.CreateOrUpdateTranslation(Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
        /// <summary>
        /// Forwards to CreateOrUpdateTranslationBehavior, which takes the same id and behavior
        /// arguments.
        /// </summary>
        void IUserException.SetTranslationBehavior(string id, TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
    }
}
