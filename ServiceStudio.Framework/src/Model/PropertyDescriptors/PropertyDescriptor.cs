/*
 * Describes one property of model objects: fixed traits from PropertyDescriptorInfo (name, group,
 * read-only, visibility, optionality, default) are combined with per-object overrides from the
 * owning AbstractObject, while value access, text rendering, emptiness checks and verify messages
 * are left to subclasses. Drop-down values come from GetPredefinedValues, which hands
 * SuggestionProvider a callback to the subclass's own list and caches a light copy keyed by object
 * id and scope generation. Scope suggestions walk the target's scope tree with one of two walkers
 * picked by a feature flag, capped per root entry, then are filtered, ordered and followed by
 * literal values for basic types.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI;
using global::ServiceStudio.Telemetry;
using Action = System.Action;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;

using NRNodes = ServiceStudio.Model.NRNodes;
using ServiceStudio.Merge;
using System.Linq.Expressions;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common.FeatureManagement;
using HtmlModel = ServiceStudio.Model.HtmlModel;
using static BridaNia.RuntimeCommon.CollectionsExtensions;
using DebugExtensions = global::BridaNia.RuntimeCommon.DebugExtensions;
using global::ServiceStudio.Framework.Recorder;
using Variables = ServiceStudio.Model.Variables;
using RuntimeProperty = ServiceStudio.Scope.RuntimeProperty;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public abstract partial class PropertyDescriptor : IRecordable, IPropertyDescriptor, BridaNia.Model.IProperty
    {
        /// <summary>
        /// Resolves per-owner metadata for this property. It may be null, in which case GetMetadata
        /// returns null. Unlike most fields it is neither private nor readonly.
        /// </summary>
        internal Func<IObject, PropertyMetadata> metadataGetter;
        private readonly PropertyType propertyType;
        private readonly string name;
        private readonly string displayName;
        public readonly Icon Icon;
        private readonly string group;
        /// <summary>
        /// Not readonly because CreateReadonlyPropertyDescriptor sets it to true on a cloned
        /// descriptor.
        /// </summary>
        private bool isReadOnly;
        private readonly bool isUserState;
        private readonly bool isSynthesized;
        private readonly bool isUserVisible;
        private readonly bool isVisibleInProperties;
        private readonly bool isOptional;
        private readonly bool hasCascadeDelete;
        /// <summary>
        /// Switched on only for the duration of DisableRestrictionsIn. While it is true, IsReadOnly
        /// returns false and IsOptional returns true for every object, because the flag lives on
        /// the descriptor instance and not on any one object.
        /// </summary>
        private bool disableRestrictions = false;
        private readonly Func<IObject, object> defaultValue;
        /// <summary>
        /// These three fields form a single cache entry: the (IsCategory, text) pairs from the last
        /// GetPredefinedValues call, the id of the object they were built for, and that object's
        /// scope ChildrenGeneration at that moment. A lookup hits only when both the id and the
        /// generation still match.
        /// </summary>
        private IEnumerable<(bool, string)> lastFetchedPredefinedValues;
        private IObjectIdentifier lastFetchedObjectId;
        private long lastFetchedScopeChildrenGeneration;

        protected bool DisableRestrictions { get { return disableRestrictions; } }
        public virtual PropertyType PropertyType { get { return propertyType; } }
        /// <summary>
        /// Defaults to PropertyType; subclasses can override it to report a different type where
        /// syntax is concerned.
        /// </summary>
        public virtual PropertyType PropertyTypeForSyntax { get { return this.PropertyType; } }
        public Func<IObject, PropertyMetadata> MetadataGetter => this.metadataGetter;
        /// <summary>
        /// Returns null when the descriptor was built without a metadata getter.
        /// </summary>
        public virtual PropertyMetadata GetMetadata(AbstractObject owner) => metadataGetter?.Invoke(owner);

        public string DisplayName { get { return displayName; } }
        public string Name { get { return name; } }
        /// <summary>
        /// The owner's override wins. With a null object, or an owner that returns a null override,
        /// the fixed display name is used.
        /// </summary>
        public virtual string GetDisplayName(IObject obj) { return obj?.AsAbstractObject.GetPropertyDisplayNameOverride(this) ?? displayName; }
        public string GetDisplayNameWithGroup(IObject obj) { return GetDisplayNameWithGroup(obj, false, ""); }
        /// <summary>
        /// Walks up from obj itself while each object is an IIntermediateObject, prepending that
        /// object's group whenever its kind marks the group as part of the name. The first
        /// non-intermediate ancestor stops the walk and, when includeParentName is set, contributes
        /// its DisplayName. Example: for a property "Width" on an intermediate object with group
        /// "Style" under a widget named "Button1", the result is "Button1 Style Width". Unlike
        /// GetDisplayName, obj must not be null here.
        /// </summary>
        public string GetDisplayNameWithGroup(IObject obj, bool includeParentName, string propDisplayNamePrefix = "")
        {
            var name = propDisplayNamePrefix + GetDisplayName(obj);
            var parent = obj.AsAbstractObject;
            while (parent != null)
            {
                if (parent is IIntermediateObject intermediateObject)
                {
                    if (intermediateObject.IntermediateObjectKind.GroupIsPartOfName)
                    {
                        // The group is checked to be non-empty before it is joined, so an empty
                        // group cannot leave a stray space in the name.
                        name = intermediateObject.IntermediateObjectKind.GetPropertyGroup(intermediateObject).AndCheckNotEmpty() + " " + name;
                    }
                }
                else break;
                // If every ancestor is intermediate, the walk ends with parent null and
                // includeParentName adds nothing.
                parent = parent.GetParent();
            }
            if (includeParentName && parent != null)
            {
                name = parent.DisplayName + " " + name;
            }
            return name;
        }

        /// <summary>
        /// Shared "(None)" entry, with no icon and a null object, that still counts as a real
        /// value.
        /// </summary>
        public static PredefinedValue NoValue = new PredefinedValue("(None)", Icon.Empty, null, true);

        public const string SuggestionsDisplayValue = "Suggestions";
        // chosen: the tree holds no value for this (the category of the platform's own designer properties, SendEmail.Designer.cs)
        public const string BridaNiaCategory = "BridaNia";
        /// <summary>
        /// Shared icon for the function-call literals below, such as CurrDate() and
        /// NullIdentifier().
        /// </summary>
        private static Icon FunctionIcon = new Icon("ServiceStudio.Framework/Images/Function.ico", true);

        /// <summary>
        /// An owner-level override takes precedence. Otherwise a descriptor with no group of its
        /// own is placed under "Hidden Properties" when it is not user-visible for obj. A
        /// descriptor that has no group but is visible returns null.
        /// </summary>
        public virtual string GetGroup(IObject obj)
        {
            var overriddenGroup = obj?.AsAbstractObject.GetPropertyGroupOverride(this);

            if (overriddenGroup == null)
            {
                if (group == null && !IsUserVisible(obj))
                {
                    return "Hidden Properties";
                }

                return this.group;
            }
            else
            {
                return overriddenGroup;
            }
        }

        /// <summary>
        /// No indentation by default; GroupIndentation follows Indentation unless a subclass
        /// overrides one of them.
        /// </summary>
        public virtual int Indentation { get { return 0; } }
        public virtual int GroupIndentation { get { return Indentation; } }
        /// <summary>
        /// A null result means the original description is kept.
        /// </summary>
        public virtual string GetDescriptionOverride(IObject obj, string original) { return null; }

        /// <summary>
        /// DisableRestrictionsIn overrides everything. Otherwise the property is read-only if the
        /// fixed flag says so or the owner declares it read-only. With a null object, only the
        /// fixed flag is consulted.
        /// </summary>
        public virtual bool IsReadOnly(IObject obj)
        {
            return !disableRestrictions && (this.isReadOnly || (obj != null && obj.AsAbstractObject.PropertyIsReadOnly(this)));
        }

        public virtual bool ShowEditors(IObject obj) { return true; }
        public virtual bool ShowDimmed(IObject obj) { return false; }
        public virtual bool OpenOnDoubleClick(IObject obj) { return true; }
        public virtual bool ShouldHaveGroup { get { return true; } }

        // This property is not virtual since it does not receive an object as an argument.
        public bool IsUserState { get { return this.isUserState; } }

        /// <summary>
        /// During DisableRestrictionsIn every property counts as optional, so mandatory checks that
        /// rely on IsOptional relax as well.
        /// </summary>
        public bool IsOptional { get { return disableRestrictions || this.isOptional; } }
        public bool HasCascadeDelete { get { return this.hasCascadeDelete; } }

        /// <summary>
        /// The fixed flag and the owner must both agree. With a null object, only the fixed flag
        /// decides.
        /// </summary>
        public virtual bool IsUserVisible(IObject obj)
        {
            return this.isUserVisible && (obj == null || obj.AsAbstractObject.PropertyIsUserVisible(this));
        }

        /// <summary>
        /// For a real object, the model-feature check runs first and can hide the property even
        /// when both the flag and the owner would show it.
        /// </summary>
        public virtual bool IsVisibleInProperties(IObject obj)
        {
            if ((obj != null) && (!ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsed(this, obj.AsAbstractObject)))
            {
                return false;
            }
            return this.isVisibleInProperties && (obj == null || obj.AsAbstractObject.PropertyIsVisibleInProperties(this));
        }

        public bool IsSynthesized { get { return this.isSynthesized; } }

        /// <summary>
        /// A recording refers to a descriptor only to name a property; a descriptor is not a model object and
        /// cannot be deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            // Throws NotSupportedException naming the property.
            throw new NotSupportedException("Property descriptor '" + this.name + "' cannot be deleted.");
        }

        /// <summary>
        /// Copies every trait from the info object. The name must be non-empty, and the
        /// default-value factory is stored rather than evaluated here.
        /// </summary>
        public PropertyDescriptor(PropertyDescriptorInfo info, Func<IObject, PropertyMetadata> metadataGetter)
        {
            this.propertyType = info.PropertyType;
            this.name = info.Name.AndCheckNotEmpty();
            this.displayName = info.DisplayName;
            this.Icon = info.Icon;
            this.group = info.Group;
            this.isReadOnly = info.IsReadOnly;
            this.isUserState = info.IsUserState;
            this.isSynthesized = info.IsSynthesized;
            this.isUserVisible = info.IsUserVisible;
            this.isVisibleInProperties = info.IsVisibleInProperties;
            this.isOptional = info.IsOptional;
            this.hasCascadeDelete = info.HasCascadeDelete;
            // Cascade delete and optionality exclude each other: a cascading property must not be
            // optional, and MustBeFalse checks this at construction.
            if (this.hasCascadeDelete) this.isOptional.MustBeFalse();
            this.defaultValue = info.DefaultValue;
            this.ModelFeature = info.ModelFeature;

            this.metadataGetter = metadataGetter;
        }

        /// <summary>
        /// The .NET type of the property's values. IsText compares it with string.
        /// </summary>
        public abstract Type PropertyCSharpType { get; }

        /// <summary>
        /// The factory runs on every call with the given object, so a default may differ from owner
        /// to owner. Without a factory the result is null.
        /// </summary>
        public virtual object GetDefaultValue(IObject obj)
        {
            if (this.defaultValue != null)
            {
                return this.defaultValue(obj);
            }
            return null;
        }

        /// <summary>
        /// True when the subclass offers its own values or when SuggestionProvider reports extra
        /// values for this object and property.
        /// </summary>
        public bool HasPredefinedValues(IObject obj) => HasPredefinedValuesIgnoringProviders(obj) || SuggestionProvider.HasExtraPredefinedValues(obj, this);
        protected virtual bool HasPredefinedValuesIgnoringProviders(IObject obj) => false;
        public virtual bool IsObjectDescriptor => false;
        public virtual bool IsExpressionDescriptor => false;
        public virtual bool HasInlineEditing => false;
        public virtual bool AllowsEdition => true;
        public virtual bool SupportsTypeConversion => false;
        /// <summary>
        /// Same as the two-argument overload, but with no context.
        /// </summary>
        public IEnumerable<PredefinedValue> GetPredefinedValues(IObject obj) => GetPredefinedValues(obj, null);

        /// <summary>
        /// Cache lookup for the last fetched list. Example: values fetched for object X while its
        /// scope generation was 7; once a child is added and the generation becomes 8, this returns
        /// null and the caller must fetch again. Any exception, such as obj being null or not an
        /// IObjectWithIdentifier, is swallowed and treated as a miss.
        /// </summary>
        public virtual IEnumerable<(bool IsCategory, string StringRepresentation)> GetLastFetchedPredefinedValues(IObject obj)
        {
            try
            {
                if (this.lastFetchedPredefinedValues != null)
                {
                    if (((IObjectWithIdentifier)obj).Id.Equals(this.lastFetchedObjectId)
                        && obj.AsAbstractObject.Scope.ChildrenGeneration == this.lastFetchedScopeChildrenGeneration)
                    {
                        return this.lastFetchedPredefinedValues;
                    }
                }
            }
            catch { }

            return null;
        }

        private void UpdateLastFetchedPredefinedValues(IObject obj, IEnumerable<PredefinedValue> predefinedValues)
        {
            // The projection is materialised with ToArray, so the cache keeps fixed pairs rather
            // than a query that would be re-run later against a changed scope. This enumerates
            // predefinedValues once before GetPredefinedValues hands the same sequence to its
            // caller.
            var lastFetchedPredefinedValues = predefinedValues.Select(pv => (pv.IsCategory, pv.StringRepresentation)).ToArray();
            this.UpdateLastFetchedPredefinedValues(obj, lastFetchedPredefinedValues);
        }

        /// <summary>
        /// Stores id, generation and pairs together. The catch-all means updating the cache never
        /// throws into the caller.
        /// </summary>
        internal virtual void UpdateLastFetchedPredefinedValues(IObject obj, IEnumerable<(bool IsCategory, string StringRepresentation)> predefinedValues)
        {
            try
            {
                {
                    this.lastFetchedObjectId = ((IObjectWithIdentifier)obj).Id;
                    this.lastFetchedScopeChildrenGeneration = obj.AsAbstractObject.Scope.ChildrenGeneration;
                    this.lastFetchedPredefinedValues = predefinedValues;
                }
            }
            catch { }
        }

        /// <summary>
        /// SuggestionProvider receives a callback that produces the built-in list, so the subclass
        /// list is computed only if the provider invokes it. Whatever the provider returns is
        /// cached for GetLastFetchedPredefinedValues and then returned.
        /// </summary>
        public IEnumerable<PredefinedValue> GetPredefinedValues(IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            var predefinedValues = SuggestionProvider.GetPredefinedValues(obj,this, ()=> GetBuiltinPredefinedValues(obj, context));
            UpdateLastFetchedPredefinedValues(obj, predefinedValues);

            return predefinedValues;
        }

        /// <summary>
        /// Delegates to SuggestionProvider, letting it do any preparation before values are
        /// requested for this object and property.
        /// </summary>
        public static void PreparePredefinedValues(IObject obj, PropertyDescriptor prop)
        {
            SuggestionProvider.PreparePredefinedValues(obj, prop);
        }

        /// <summary>
        /// Returns the subclass list without any provider. This is the callback handed to
        /// SuggestionProvider in GetPredefinedValues.
        /// </summary>
        public IEnumerable<PredefinedValue> GetBuiltinPredefinedValues(IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            return this.GetPredefinedValuesIgnoringProviders(obj, context);
        }

        /// <summary>
        /// Returns a fresh empty set on each call by default, so callers can add to it without
        /// affecting other calls.
        /// </summary>
        public virtual ISet<ScopeEntry> GetEntriesExcludedFromPredefinedValues(IObject obj)
        {
            return new HashSet<ScopeEntry>();
        }

        /// <summary>
        /// Each concrete descriptor supplies its own list; HasPredefinedValuesIgnoringProviders
        /// should agree with it.
        /// </summary>
        protected abstract IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context);

        /// <summary>
        /// Builds a real-valued entry whose text is the value rendered in its predefined-value
        /// form, with the icon and custom look derived from the value. The suggestion code passes a
        /// null object and a ScopeEntry as the value, so subclass renderers must cope with both.
        /// </summary>
        protected PredefinedValue ToPresenter(IObject obj, object propValue, IDictionary<string, object> extraInfo = null)
        {
            return new PredefinedValue(this.GetStringRepresentation(obj, propValue, true), this.GetIconForValue(propValue), propValue, true, this.GetCustomLook(obj, propValue), false, extraInfo);
        }

        /// <summary>
        /// By default, no custom styling is applied to a value's entry.
        /// </summary>
        public virtual IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.HtmlModel.CssProperty, string>> GetCustomLook(IObject obj, object propValue)
        {
            return Enumerable.Empty<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.HtmlModel.CssProperty, string>>();
        }

        public virtual bool NeedsExtraContext => false;

        /// <summary>
        /// The single rendering hook that all the public overloads funnel into. withExtraInfo asks
        /// for any additional detail the subclass can show.
        /// </summary>
        protected abstract string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo);

        public string GetStringRepresentation(IObject obj, object propValue, bool forPredefinedValue) => this.GetStringRepresentation(obj, propValue, null, forPredefinedValue);

        /// <summary>
        /// Extra information is requested exactly when a context is supplied.
        /// </summary>
        public string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue) => this.GetStringRepresentation(obj, propValue, context, forPredefinedValue, context != null);

        /// <summary>
        /// Renders in plain form: no context, not the predefined-value form, and no extra
        /// information.
        /// </summary>
        public string GetStringRepresentationWithoutExtraInfo(IObject obj, object propValue) => this.GetStringRepresentation(obj, propValue, null, false, false);

        public virtual Icon GetIconForValue(object propValue)
        { return Icon.Empty; } // No icon by default

        // Override in subclasses to create friendly descriptions that take their values into account
        public virtual string GetChangeCommandDisplayName(AbstractObject obj, object value)
        {
            return "Change " + obj.AbstractObjectKind.GetDisplayName(obj) + " " + this.GetDisplayName(obj);
        }

        /// <summary>
        /// By default the same descriptor matches in any merge source; subclasses can map to a
        /// different descriptor.
        /// </summary>
        public virtual PropertyDescriptor GetMatchingProperty(MergeSource source)
        {
            return this;
        }

        #region Disable Validations

        /// <summary>
        /// Wraps the action in the generic form, which returns null, so both overloads share the
        /// same save-and-restore logic.
        /// </summary>
        public void DisableRestrictionsIn(Action action)
        {
            this.DisableRestrictionsIn<object>(() =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// The previous flag is saved and restored in finally, so nested calls keep the outer state
        /// and an exception cannot leave restrictions switched off. Example: outer call saves false
        /// and sets true; inner call saves true and sets true; the inner restore leaves true, and
        /// the outer restore returns it to false.
        /// </summary>
        public T DisableRestrictionsIn<T>(Func<T> action)
        {
            var originalDisableValue = this.disableRestrictions;
            this.disableRestrictions = true;
            try
            {
                return action();
            }
            finally
            {
                this.disableRestrictions = originalDisableValue;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// By default, icons appear only for the descriptors that have ordering commands.
        /// </summary>
        public virtual bool ShowIconsOnPredefinedValues(IObject obj)
        {
            return HasOrderingCommands();
        }

        public bool HasOrderingCommands()
        {
            // Compares by reference against six specific shared descriptors. A clone made by
            // CreateReadonlyPropertyDescriptor is a different reference and does not match.
            return this.IsOneOfReferentially(Assignment.VariablePropertyDescriptor, Assignment.ValuePropertyDescriptor, AbstractExtendedProperty.AttributeNamePropertyDescriptor, AbstractSpecialListEntry.ValuePropertyDescriptor, SwitchCondition.LinkPropertyDescriptor, ListLiteralItem.ValuePropertyDescriptor);
        }

        /// <summary>
        /// Whether the property holds plain text, so its values can be compared and replaced as text.
        /// </summary>
        public bool IsText => this.PropertyCSharpType == typeof(string);

        /// <summary>
        /// Text replacement is offered exactly when the property holds strings.
        /// </summary>
        public bool SupportsTextReplace
        {
            get { return this.IsText; }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Auto-correct while typing is allowed unless a subclass says otherwise.
        /// </summary>
        public virtual bool AllowAutoCorrectWhileEditing(IObject obj, object propValue) { return true; }
        /// <summary>
        /// Together with IsEmpty, this is the subclass hook that ValidateMandatory relies on.
        /// </summary>
        protected abstract bool SkipMandatoryValidation(IObject obj);
        protected abstract bool IsEmpty(IObject obj, object value);

        /// <returns>False, if value is empty, and mandatory validation has added verify messages.</returns>
        public bool ValidateMandatory(IObject obj, Action<VerifyMessage> addMessage)
        {
            // When the subclass skips the check, the property passes without its value being read.
            // Otherwise an empty value reports the mandatory messages and fails.
            if (!this.SkipMandatoryValidation(obj))
            {
                var value = this.GetValue(obj);
                if (this.IsEmpty(obj, value))
                {
                    this.AddMandatoryVerifyMessages(obj, addMessage);
                    return false;
                }
            }
            return true;
        }

        public void AddMandatoryVerifyMessages(IObject obj, Action<VerifyMessage> addMessage)
        {
            // The owner's message list, when non-null, replaces the descriptor's own list
            // entirely.
            var verifyMessages = obj.AsAbstractObject.GetMandatoryVerifyMessagesOverride(this) ?? GetMandatoryVerifyMessages(obj);
            foreach (var m in verifyMessages)
            {
                // Each message must point at obj itself; a message for another object fails the
                // check before it is forwarded.
                m.ObjectIdentifier.MustBeEqualTo(((IObjectWithIdentifier)obj).Id);
                addMessage(m);
            }
        }

        public string GetStandaloneEditorTitle(AbstractObject obj)
        {
            // Example: an object "Button1" of kind "Button" with property "Width" gives "'Button1'
            // Button Width".
            return StringUtils.F("'{0}' {1} {2}", obj.DisplayName, obj.AbstractObjectKind.DisplayName, this.GetDisplayName(obj));
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the delegates and icon with
        /// the original but has its own flags and cache fields from then on. The clone reports
        /// read-only unless restrictions are disabled on the clone itself.
        /// </summary>
        public PropertyDescriptor CreateReadonlyPropertyDescriptor()
        {
            var readonlyProperty = (PropertyDescriptor)this.MemberwiseClone();
            readonlyProperty.isReadOnly = true;
            return readonlyProperty;
        }

        #endregion
        #region value getters and setters

        // the get and set value methods are intended for low level access
        // specific property descriptors should provide typed methods for
        // the high level access
        public abstract object GetValue(IObject obj);

        public abstract ILCSAtomSequence GetLCSAtomSequence(IObject obj, string value);

        /// <summary>
        /// The result of the change is returned as a CommandResult rather than thrown.
        /// </summary>
        public abstract CommandResult SetValue(IObject obj, object propValue);

        #endregion

        #region validation

        /// <summary>
        /// CanConvertToModel and IsCompatibleWithPropertyType let callers check a candidate value
        /// before SetValue is called.
        /// </summary>
        public abstract bool CanConvertToModel(IObject obj, object propValue);

        public abstract bool IsCompatibleWithPropertyType(IObject obj, object propValue);

        #endregion

        #region verify messages

        /// <summary>
        /// Set once from the info object in the constructor.
        /// </summary>
        public BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature { get; }

        /// <summary>
        /// Returns the verify messages to be shown in relation with this property.
        /// This is used to display the verify messages for a specific property.
        /// </summary>
        public abstract IEnumerable<VerifyMessage> GetVisibleAssociatedVerifyMessages(IObject obj);

        /// <summary>
        /// Returns the verify messages that cause this property to be marked as mandatory and empty.
        /// </summary>
        protected abstract IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(IObject obj);

        #endregion

        #region Suggestions Retrieval

        /// <summary>
        /// The pipeline is: gather scope suggestions, drop exclusions, move record-typed matches
        /// forward, narrow by name when the list is long, drop validation runtime properties, order
        /// the list, render each entry, then append literals for basic types. Entries stay a lazy
        /// query until rendering, and entries.Count() enumerates it once on its own.
        /// </summary>
        private IEnumerable<PredefinedValue> GetSuggestions(AbstractObject targetObject,RequiredTypes requiredTypes, bool allowReadOnlyEntries, ScopeEntry requiredAncestor, string nameFilter, ISet<ScopeEntry> exclusions = null)
        {
            if (this.SupportsTypeConversion)
            {
                // A descriptor that supports type conversion also accepts subtypes, which lets the
                // walkers try an entry's children when the entry does not match strictly.
                requiredTypes = requiredTypes.AllowingSubtypingConversions();
            }

            var entries = GetScopeEntries(targetObject, this, requiredTypes, allowReadOnlyEntries, requiredAncestor, nameFilter);

            if (!exclusions.IsNullOrEmpty())
            {
                entries = entries.Where(suggestion => !exclusions.Contains(suggestion.scopeEntry));
            }

            // Runs before the final ordering; because OrderBy is stable, this preference survives
            // among entries with equal keys.
            SortRecordCompositeSuggestions(ref entries, targetObject, requiredTypes);

            // Narrowing applies only when a filter is given and there are more than
            // MaxSizeBeforeForcingNameMatch (5) entries. Example: 12 entries with filter "Name"
            // and 2 matches leaves just those 2, children of the required ancestor first. With 0
            // matches all 12 are kept.
            if (!StringUtils.IsEmpty(nameFilter) && entries.Count() > MaxSizeBeforeForcingNameMatch)
            {
                var matchingSuggestions = entries.Where(suggestion => suggestion.MatchesNameFilter).OrderBy(suggestion => !suggestion.IsChildOfRequiredAncestor);
                if(!matchingSuggestions.IsEmpty())
                {
                    entries = matchingSuggestions;
                }
            }

            // Entries owned by valid-runtime properties are never suggested here.
            entries = entries.Where(suggestion => !(suggestion.scopeEntry.OwnerObject is AbstractValidRuntimeProperty));

            // Among custom runtime properties, only the one named "ValidationMessage" is dropped.
            entries = entries.Where(suggestion => !(suggestion.scopeEntry.OwnerObject is AbstractCustomRuntimeProperty) || 
                                                   suggestion.scopeEntry.OwnerObject.Name != "ValidationMessage");

            // Lower priority numbers come first; the walkers set priority from the owner node's
            // position among preceding flow nodes. Ties go to children of the required ancestor,
            // then to name matches.
            entries = entries.OrderBy(suggestion => suggestion.SuggestionPriority)
                             .ThenBy(suggestion => !suggestion.IsChildOfRequiredAncestor)
                             .ThenBy(suggestion => !suggestion.MatchesNameFilter);

            // Scope entries are rendered with a null owner object, and the basic-type literals
            // always follow them at the end.
            return entries.Select(triplet => ToPresenter(null, triplet.scopeEntry, null))
                    .Concat(GetBasicTypeEntriesForType(targetObject, requiredTypes, allowReadOnlyEntries));
        }

        /// <summary>
        /// When the target is a record (or record-list) composite widget with a known type, and
        /// exactly one Record (or List) type is required, entries of exactly the widget's type move
        /// to the front. The others keep their relative order.
        /// </summary>
        private static void SortRecordCompositeSuggestions(ref IEnumerable<ScopeSuggestion> entries, AbstractObject targetObject, RequiredTypes requiredTypes)
        {
            if (targetObject is IRecordCompositeWidget recordCompositeWidget)
            {
                if (recordCompositeWidget.Type != null &&
                    requiredTypes.SingleType != null &&
                    requiredTypes.SingleType.UnderlyingType == TypeKind.Record)
                {
                    entries = entries.Where(e => e.scopeEntry.Type == recordCompositeWidget.Type)
                                     .Concat(entries.Where(e => e.scopeEntry.Type != recordCompositeWidget.Type));
                }
            }
            else if (targetObject is IRecordListCompositeWidget recordListCompositeWidget)
            {
                if (recordListCompositeWidget.Type != null &&
                    requiredTypes.SingleType != null &&
                    requiredTypes.SingleType.UnderlyingType == TypeKind.List)
                {
                    entries = entries.Where(e => e.scopeEntry.Type == recordListCompositeWidget.Type)
                                 .Concat(entries.Where(e => e.scopeEntry.Type != recordListCompositeWidget.Type));
                }
            }
        }

        /// <summary>
        /// Needs no descriptor: read-only entries are allowed and there is no ancestor or name
        /// filter. Entries show the scope entry's own name and icon and are marked as not real
        /// values, unlike those built by ToPresenter.
        /// </summary>
        public static IEnumerable<PredefinedValue> GetSuggestionsForType(AbstractObject targetObject, RequiredTypes requiredTypes)
        {
            var entries = GetScopeEntries(targetObject, null, requiredTypes, true, null, null)
                                .Select(t => t.scopeEntry);

            var basicTypeEntries = GetBasicTypeEntriesForType(targetObject, requiredTypes, true);
  
            return entries.Select(entry =>  new PredefinedValue(entry.Name, entry.Icon, entry, false)).Concat(basicTypeEntries);
        }

        /// <summary>
        /// Only the first matching branch contributes, in the order written. Example: a Boolean
        /// requirement yields True and False, and a DateTime requirement yields only
        /// CurrDateTime(). The result is a new list on each call.
        /// </summary>
        public static IEnumerable<PredefinedValue> GetBasicTypeEntriesForType(AbstractObject targetObject, RequiredTypes requiredTypes, bool allowReadOnlyEntries)
        {
            var basicTypeEntries = new List<PredefinedValue>();

            // Literals are offered only where read-only entries are acceptable, which excludes
            // variable targets, and only when the required types are restricted.
            if (allowReadOnlyEntries && !requiredTypes.AllowsAnyType)
            {
                if (requiredTypes.Matches(TypeKind.Boolean))
                {
                    basicTypeEntries.Add(True);
                    basicTypeEntries.Add(False);
                }
                else if (requiredTypes.Matches(TypeKind.Date))
                {
                    basicTypeEntries.Add(CurrDate);
                    basicTypeEntries.Add(NullDate);
                }
                else if (requiredTypes.Matches(TypeKind.DateTime))
                {
                    basicTypeEntries.Add(CurrDateTime);
                }
                else if (requiredTypes.Matches(TypeKind.Time))
                {
                    basicTypeEntries.Add(CurrTime);
                }
                else if (requiredTypes.Matches(TypeKind.Binary))
                {
                    basicTypeEntries.Add(NullBinary);
                }
                else if (requiredTypes.Matches(TypeKind.Object))
                {
                    basicTypeEntries.Add(NullObject);
                }
                else if (requiredTypes.Matches(TypeKind.Text))
                {
                    basicTypeEntries.Add(NullTextIdentifier);
                }
                else if (requiredTypes.SingleType != null && requiredTypes.Matches(TypeKind.EntityIdentifier) && requiredTypes.SingleType.Type is EntityIdentifierType &&
                        ((EntityIdentifierType)requiredTypes.SingleType.Type).EntityKey == BridaNia.Model.Implementation.FixedKeys.User)
                {
                    var acg = targetObject.Scope.Lookup("GetUserId", true);
                    if (acg != null)
                    {
                        basicTypeEntries.Add(new PredefinedValue(acg.DisplayName, acg.Icon, acg.DisplayName, true));
                    }
                }
                else if (requiredTypes.Matches(TypeKind.EntityIdentifier) || requiredTypes.Matches(TypeKind.AttachmentIdentifier))
                {
                    basicTypeEntries.Add(NullIdentifier);
                }
                else if ((targetObject is Assignment assignment1 &&
                            assignment1.Variable is ParsedExpression parsedExpression1 &&
                            parsedExpression1.AssociatedObject?.Key == BridaNia.Model.Implementation.FixedKeys.AttachmentMimeType) ||
                            (targetObject is RecordLiteralField recordLiteralField &&
                            recordLiteralField.Attribute?.Key == BridaNia.Model.Implementation.FixedKeys.AttachmentMimeType))
                {
                    basicTypeEntries.AddRange(MimeTypeSuggestions);
                }
            }

            return basicTypeEntries;
        }

        /// <summary>
        /// Literal entries whose object is the same text they display, so choosing one inserts that
        /// text.
        /// </summary>
        public static readonly PredefinedValue True = new PredefinedValue("True", Icon.Empty, "True", true);
        public static readonly PredefinedValue False = new PredefinedValue("False", Icon.Empty, "False", true);

        public static readonly PredefinedValue CurrDate = new PredefinedValue("CurrDate()", PropertyDescriptor.FunctionIcon, "CurrDate()", true);
        public static readonly PredefinedValue CurrDateTime = new PredefinedValue("CurrDateTime()", PropertyDescriptor.FunctionIcon, "CurrDateTime()", true);
        public static readonly PredefinedValue CurrTime = new PredefinedValue("CurrTime()", PropertyDescriptor.FunctionIcon, "CurrTime()", true);
        public static readonly PredefinedValue Zero = new PredefinedValue("0", Icon.Empty, "0", true);
        /// <summary>
        /// A category header entry, shown as a separator in suggestion lists.
        /// </summary>
        public static readonly PredefinedValue SuggestionsCategory = PredefinedValue.CreateCategory(PropertyDescriptor.SuggestionsDisplayValue);
        public static readonly PredefinedValue NullDate = new PredefinedValue("NullDate()", PropertyDescriptor.FunctionIcon, "NullDate()", true);
        public static readonly PredefinedValue NullBinary = new PredefinedValue("NullBinary()", PropertyDescriptor.FunctionIcon, "NullBinary()", true);
        public static readonly PredefinedValue NullIdentifier = new PredefinedValue("NullIdentifier()", PropertyDescriptor.FunctionIcon, "NullIdentifier()", true);
        public static readonly PredefinedValue NullObject = new PredefinedValue("NullObject()", PropertyDescriptor.FunctionIcon, "NullObject()", true);
        public static readonly PredefinedValue NullTextIdentifier = new PredefinedValue("NullTextIdentifier()", FunctionIcon, "NullTextIdentifier()", true);
        public static readonly List<PredefinedValue> MimeTypeSuggestions = new List<PredefinedValue>()
                                {new PredefinedValue("\"application/pdf\"", Icon.Empty, "\"application/pdf\"", true),
                                 new PredefinedValue("\"application/x-msexcel\"", Icon.Empty, "\"application/x-msexcel\"", true),
                                 new PredefinedValue("\"image/png\"", Icon.Empty, "\"image/png\"", true),
                                 new PredefinedValue("\"video/mp4\"", Icon.Empty, "\"video/mp4\"", true)
                                };
        public static readonly PredefinedValue DoIt = new PredefinedValue("DOIT", Icon.Empty, "DOIT", true);
        /// <summary>
        /// MaxSizeBeforeForcingNameMatch is the list length above which GetSuggestions narrows to
        /// name matches. MaxSuggestionsPerScopeRootElement is the budget each root scope entry gets
        /// in the walkers.
        /// </summary>
        public const int MaxSizeBeforeForcingNameMatch = 5;
        public const int MaxSuggestionsPerScopeRootElement = 20;

        /// <summary>
        /// Compared case-sensitively and in full against a runtime property's Name.
        /// </summary>
        private static readonly string[] RuntimePropsThatShouldAppearInSuggestions = new string[]
        {
            "Current",
            "Record",
            "List",
            "Content",
            "Type",
            "Filename",
            "ExceptionMessage",
            "JSON",
            "Data",
        };

        /// <summary>
        /// Only the runtime properties named in RuntimePropsThatShouldAppearInSuggestions are offered in a typed
        /// context; the others are found by typing their name.
        /// </summary>
        private static bool ShouldShowRuntimePropertyInSuggestions(RuntimeProperty runtimeProperty, AbstractObject targetObject)
        {
            return RuntimePropsThatShouldAppearInSuggestions.Contains(runtimeProperty.Name);
        }

        /// <summary>
        /// One entry in a drop-down. Object carries the value to apply: a literal text, a
        /// ScopeEntry, or, for actions, a pair of callback and label. IsRealValue, IsCategory and
        /// IsAction tell callers how the entry should be treated.
        /// </summary>
        public sealed class PredefinedValue : ISuggestion
        {
            public readonly string StringRepresentation;
            public readonly Icon Icon;
            /// <summary>
            /// Unlike the other fields, Object can be replaced after construction.
            /// </summary>
            public object Object;
            public readonly bool IsRealValue;
            public readonly IEnumerable<Pair<HtmlModel.CssProperty, string>> CustomLook;
            public readonly bool IsCategory;
            public readonly bool IsAction;

            public readonly IDictionary<string,object> ExtraInfo;
            /// <summary>
            /// Convenience form with no custom look.
            /// </summary>
            public PredefinedValue(string stringRepresentation, Icon icon, object @object, bool isRealValue = true, bool isAction = false, IDictionary<string, object> extraInfo = null)
                : this(stringRepresentation, icon, @object, isRealValue, Enumerable.Empty<Pair<HtmlModel.CssProperty, string>>(), isAction, extraInfo)
            {
            }

            public PredefinedValue(string stringRepresentation, Icon icon, object @object, bool isRealValue, IEnumerable<Pair<HtmlModel.CssProperty, string>> customLook, bool isAction = false, IDictionary<string, object> extraInfo = null)
            {
                StringRepresentation = stringRepresentation;
                Icon = icon;
                Object = @object;
                CustomLook = customLook;
                IsRealValue = isRealValue;
                IsAction = isAction;
                ExtraInfo = extraInfo;
            }

            /// <summary>
            /// Category form: no icon or object, not a real value, and flagged as a category.
            /// </summary>
            internal PredefinedValue(string stringRepresentation)
                : this(stringRepresentation, Icon.Empty, null, false)
            {
                this.IsCategory = true;
            }

            /// <summary>
            /// Suggestion lists use the displayed text as the name and treat categories as
            /// separators.
            /// </summary>
            string ISuggestion.Name => this.StringRepresentation;
            bool ISuggestion.IsSeparator => this.IsCategory;

            public static PredefinedValue CreateCategory(string stringRepresentation)
            {
                return new PredefinedValue(stringRepresentation);
            }

            public override string ToString()
            {
                return this.StringRepresentation;
            }

            /// <summary>
            /// Two entries are equal when their text matches and Object is the same reference; with
            /// object operands, == is reference equality.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is PredefinedValue pv &&
                       this.StringRepresentation == pv.StringRepresentation &&
                       this.Object == pv.Object;
            }

            /// <summary>
            /// Hashes the text only. This is consistent with Equals, since equal entries always
            /// share their text.
            /// </summary>
            public override int GetHashCode()
            {
                return this.StringRepresentation.GetHashCode();
            }
        }
        #endregion

        #region Verifier

        /// <summary>
        /// Intermediate record for one scope entry between the walk and rendering. Its three flags
        /// drive the ordering in GetSuggestions.
        /// </summary>
        private struct ScopeSuggestion
        {
            public ScopeEntry scopeEntry;
            public bool MatchesNameFilter;
            public bool IsChildOfRequiredAncestor;
            public int SuggestionPriority;
        }

        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal static string AutoAssign = "Auto Assign";

        /// <summary>
        /// HTML attribute names offered as extended properties for any widget.
        /// </summary>
        public static readonly string[] WidgetCommonExtendedPropertiesSuggestions = new string[]
        {
            "style",
            "onkeydown",
            "onkeypress",
            "onkeyup",
            "onmouseover",
            "onmouseout",
        };

        /// <summary>
        /// Extra attribute names per widget kind, keyed by the kind's singleton instance.
        /// </summary>
        public static readonly Dictionary<AbstractObjectKind, string[]> WidgetExtendedPropertiesSuggestionsByKind = new Dictionary<AbstractObjectKind, string[]>()
        {
            { WebWidgets.Input.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.InputPassword.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.InputFilename.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.CheckBox.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.RadioButton.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.ComboBox.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.ListBox.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.Button.Kind.Instance, new string[] { "onblur", "onchange", "onfocus" } },
            { WebWidgets.Container.Kind.Instance, new string[] { "onmousedown", "onmouseup", "onmousemove", "onclick", "ondblclick" } },
            { WebWidgets.Text.Kind.Instance, new string[] { "onmousedown", "onmouseup", "onmousemove", "onclick", "ondblclick" } },
            { WebWidgets.InlineExpression.Kind.Instance, new string[] { "onmousedown", "onmouseup", "onmousemove", "onclick", "ondblclick" } },
            { WebWidgets.Image.Kind.Instance, new string[] { "onmousedown", "onmouseup", "onmousemove", "onclick", "ondblclick" } },
            { WebWidgets.Table.Kind.Instance, new string[] { "onmousedown", "onmouseup", "onmousemove", "onclick", "ondblclick" } },
            { WebWidgets.TableRow.Kind.Instance, new string[] { "onmousedown", "onmouseup", "onmousemove", "onclick", "ondblclick" } },
            { WebWidgets.TableCell.Kind.Instance, new string[] { "onmousedown", "onmouseup", "onmousemove", "onclick", "ondblclick" } },
        };

        /// <summary>
        /// A null assignment means a new row at the end, so the previous row is the last one. The
        /// previous row's variable parent, unless it is a scope root, becomes the required
        /// ancestor, so its siblings rank first. Example: after "Customer.Name = Input.Name", a new
        /// row ranks Customer's other members first and may offer an Auto Assign action.
        /// </summary>
        protected IEnumerable<PredefinedValue> GetAssignmentVariableSuggestions(Nodes.Assign assign, Assignment assignment, ISet<ScopeEntry> exclusions)
        {
            int assignmentIndex = assignment == null ? assign.Assignments.Count : assign.Assignments.IndexOf(assignment);
            var previousAssignment = assignmentIndex <= 0 ? null : assign.Assignments[assignmentIndex - 1];

            var possibleVariable = previousAssignment == null ? null : previousAssignment.Variable.TryGetSingleVariableScopeEntry();
            ScopeEntry possibleVariableAncestor = possibleVariable == null ? null : possibleVariable.Parent;
            if (possibleVariableAncestor is ScopeEntryRoot)
            {
                possibleVariableAncestor = null;
            }

            var suggestions = GetSuggestions(assignment ?? (AbstractObject)assign, ServiceStudio.Expressions.RequiredTypes.Any, false, possibleVariableAncestor, null, exclusions);
            if (assignment == null && possibleVariableAncestor != null)
            {
                ScopeEntry possibleValue = previousAssignment.Value.TryGetSingleVariableScopeEntry();
                if (possibleValue != null)
                {
                    var possibleValueAncestor = possibleValue.Parent;
                    // Names are compared with underscores removed and case ignored, so
                    // "First_Name" and "firstname" count as the same.
                    if (!(possibleVariableAncestor is ScopeEntryRoot) && possibleValue.Name.Replace("_", null).EqualsIgnoreCase(possibleVariable.Name.Replace("_", null)))
                    {
                        var pairsToAssign = GetAutoAssignablePairs(assign, possibleVariableAncestor, possibleValueAncestor, null);
                        if (!pairsToAssign.IsEmpty())
                        {
                            // The action runs later, when the entry is chosen. It records
                            // telemetry and creates one Assignment per pair. pairsToAssign is a
                            // lazy iterator, so it is re-evaluated at that point against the
                            // Assign's rows as they are then.
                            Action cachedAssignFunction = () =>
                            {
                                SSTelemetry.Command.AutoAssign();
                                foreach (var pair in pairsToAssign)
                                {
                                    var newAssignment = new Assignment(assign);
                                    AbstractExpression.SetExpression(newAssignment, Assignment.VariablePropertyDescriptor, pair.First);
                                    AbstractExpression.SetExpression(newAssignment, Assignment.ValuePropertyDescriptor, pair.Second);
                                }
                            };
                            string cachedStringRepresentation = AutoAssign + " '" + possibleVariableAncestor.FullName + "'";
                            // An action entry rather than a real value. Its object pairs the
                            // callback with the label built from the ancestor's FullName, and it
                            // is placed in front of all the other suggestions.
                            suggestions = new PredefinedValue("(" + cachedStringRepresentation + ")", assign.Icon, Pair.Create(cachedAssignFunction, cachedStringRepresentation), false, true)
                                .ToEnumerable().Concat(suggestions);
                        }
                    }
                }
            }

            return suggestions;
        }

        /// <summary>
        /// Method that returns the pairs of entries for an auto-assign action, and only checks the one on the left instead of iterating all
        /// </summary>
        public static Pair<ScopeEntry, ScopeEntry> GetFirstAutoAssignablePair(Nodes.Assign assign, Assignment assignment, bool writableOnly, bool ignoreValue)
        {
            // Returns null when there is no previous row, when the previous variable is not a
            // single scope entry or its parent is a scope root, or, unless ignoreValue is set,
            // when the value's parent is a root or the names differ. A previous value that is not
            // a single scope entry leaves the value ancestor null, so pairs then have a null
            // value.
            int assignmentIndex = assignment == null ? assign.Assignments.Count : assign.Assignments.IndexOf(assignment);
            var previousAssignment = assignmentIndex == 0 ? null : assign.Assignments[assignmentIndex - 1];

            if (previousAssignment == null)
            {
                return null;
            }
            var possibleVariable = previousAssignment.Variable.TryGetSingleVariableScopeEntry();
            if (possibleVariable == null)
            {
                return null;
            }

            ScopeEntry possibleVariableAncestor = possibleVariable.Parent;
            if (possibleVariableAncestor is ScopeEntryRoot)
            {
                return null;
            }

            ScopeEntry possibleValueAncestor = null;
            
            if (!ignoreValue)
            {
                ScopeEntry possibleValue = previousAssignment.Value.TryGetSingleVariableScopeEntry();
                if (possibleValue != null)
                {
                    possibleValueAncestor = possibleValue.Parent;
                    if (possibleValueAncestor is ScopeEntryRoot)
                    {
                        return null;
                    }

                    if (!possibleValue.Name.Replace("_", null).EqualsIgnoreCase(possibleVariable.Name.Replace("_", null)))
                    {
                        return null;
                    }
                }
            }

            // With a row being edited, only that row's variable may pair; with a new row, any
            // unassigned child may.
            ScopeEntry currentVariable = assignment == null ? null : assignment.Variable.TryGetSingleVariableScopeEntry();
            var entries = GetAutoAssignablePairs(assign, possibleVariableAncestor, possibleValueAncestor, currentVariable);
            
            if (currentVariable != null)
            {
                // Except yields distinct children, so at most one pair has this variable and
                // SingleOrDefault cannot find two.
                return entries.SingleOrDefault(pair => object.Equals(pair.First, currentVariable));
            }
            else if (writableOnly) 
            {
                return entries.FirstOrDefault(pair => !(pair.First.IsReadOnly));
            }
            return entries.FirstOrDefault();
        }

        /// <summary>
        /// Lazily yields, in sorted order, each child of variableAncestor not yet used as a
        /// variable in this Assign. currentVariable is kept out of the used set so the row being
        /// edited can still pair with itself. Without a value ancestor, each child pairs with null.
        /// Otherwise it pairs with the first value child, in sorted order, whose normalised name
        /// matches, but only when that child's type fits.
        /// </summary>
        private static IEnumerable<Pair<ScopeEntry, ScopeEntry>> GetAutoAssignablePairs(Nodes.Assign assign, ScopeEntry variableAncestor, ScopeEntry valueAncestor, ScopeEntry currentVariable)
        {
            var assignedVariables = assign.SafeGetChildCollection<Assignment>(BridaNia.Model.Implementation.CollectionIndex.Assignments)
                                    .Select(assignment => assignment.Variable.TryGetSingleVariableScopeEntry())
                                    .Where(variable => variable != null && variable != currentVariable)
                                    .LegacyToHashSet();

            foreach (var variableToAssign in variableAncestor.Children.Except(assignedVariables).OrderBy(entry => entry))
            {
                if (valueAncestor == null) 
                {
                    yield return Pair.Create(variableToAssign, (ScopeEntry)null);
                }
                else
                {
                    ScopeEntry matchingVariableChild = valueAncestor.Children.OrderBy(entry => entry)
                        .FirstOrDefault(entry => entry.Name.Replace("_", null).EqualsIgnoreCase(variableToAssign.Name.Replace("_", null)));

                    if (matchingVariableChild != null && new RequiredTypes(variableToAssign.Type).Matches(matchingVariableChild))
                    {
                        yield return Pair.Create(variableToAssign, matchingVariableChild);
                    }
                }
            }
        }

        /// <summary>
        /// Targets that receive a value: read-only entries are excluded.
        /// </summary>
        protected IEnumerable<PredefinedValue> GetVariableSuggestions(AbstractObject targetObject, RequiredTypes requiredTypes)
        {
            return this.GetSuggestions(targetObject, requiredTypes, false, null, null);
        }

        /// <summary>
        /// Targets that are read: read-only entries are allowed.
        /// </summary>
        protected IEnumerable<PredefinedValue> GetExpressionSuggestions(AbstractObject targetObject, RequiredTypes requiredTypes)
        {
            return this.GetSuggestions(targetObject, requiredTypes, true, null, null);
        }

        /// <summary>
        /// An untyped parameter gets no suggestions. Otherwise the parameter's name is the name
        /// filter, so same-named entries rank higher.
        /// </summary>
        protected IEnumerable<PredefinedValue> GetArgumentSuggestions(Argument argument, RequiredTypes requiredTypes)
        {
            if (argument.Parameter.Type == null)
            {
                return Enumerable.Empty<PredefinedValue>();
            }

            return this.GetSuggestions(argument, requiredTypes, true, null, argument.Parameter.AsAbstractObject.Name);
        }


        protected IEnumerable<PredefinedValue> GetMappingSuggestions(AttributeMappingSource mappingSource, RequiredTypes requiredTypes)
        {
            // The filter is the name of the attribute being mapped to, or null when that target
            // does not refer to an identifiable object.
            string attName = mappingSource.Parent.TargetValue.Value.TryGetIdentifierReferredObject()?.Name;

            return this.GetSuggestions(mappingSource, requiredTypes, true, null, attName);
        }

        protected IEnumerable<PredefinedValue> GetRecordFieldSuggestions(RecordLiteralField recordField, RequiredTypes requiredTypes)
        {
            return this.GetSuggestions(recordField, requiredTypes, true, null, recordField.AttributeName);
        }

        /// <summary>
        /// The variable's name becomes the name filter, so for variable "Name" same-named entries
        /// rank higher. A new row, with no assignment yet, accepts any type.
        /// </summary>
        protected IEnumerable<PredefinedValue> GetAssignmentExpressionSuggestions(Nodes.Assign assign, Assignment assignment, ISet<ScopeEntry> exclusions)
        {
            var variable = assignment == null ? null : assignment.Variable.TryGetSingleVariableScopeEntry();
            var variableName = variable == null ? null : variable.Name;
            var requiredTypes = assignment == null ? RequiredTypes.Any : assignment.GetRequiredExpressionTypes(Assignment.ValuePropertyDescriptor);
            return GetSuggestions(assignment ?? (AbstractObject)assign, requiredTypes, true, null, variableName, exclusions);
        }

        /// <summary>
        /// Candidates are scoped variables other than output parameters, minus those whose full
        /// display name already equals some argument's text. Inside a widget, only enclosing list
        /// data is added and the method returns early. Outside widgets it also adds data action
        /// lists and their current records, data screen action outputs, and outputs of nearby
        /// execute-action nodes. forEmptyCheck returns at most one candidate.
        /// </summary>
        protected internal static IEnumerable<ScopeEntry> GetNewArgumentSuggestions(IInputParametersConsumer argumentsOwner, bool forEmptyCheck)
        {
            var scopeEntries = argumentsOwner.AsAbstractObject.Scope.Children;

            var variables = scopeEntries
                                .Where(entry => entry.OwnerObject is AbstractScopedVariable && !(entry.OwnerObject is AbstractOutputParameter));


            // A value counts as used only when an argument's expression text equals its full
            // display name exactly.
            var usedValues = argumentsOwner.Arguments.Select(a => (a as Argument).Value?.GetText()).Where(v => v != null);

            IEnumerable<ScopeEntry> widgetVariables = Enumerable.Empty<ScopeEntry>();
            var widget = argumentsOwner.AsAbstractObject.FindParentOrSelf<AbstractWidget>();
            if (widget != null)
            {
                if (widget.OwnerESpace.IsNewRuntime)
                {
                    // In the new runtime, the enclosing list or table custom widget's Source
                    // expression names the data set whose List.Current is offered.
                    var customWidget = widget.FindParentWidgetThatBehavesAsDescriptor<IListWidgetDescriptor>(false)?.FindParentOrSelf<NRWebWidgets.CustomWidget>() ??
                                      widget.FindParentWidgetThatBehavesAsDescriptor<ITableRecordsWidgetDescriptor>(false)?.FindParentOrSelf<NRWebWidgets.CustomWidget>();
                    if (customWidget != null)
                    {
                        var source = customWidget.GetPropertyValue("Source") as ParsedExpression;
                        if (source != null)
                        {
                            var dataSet = source.TryGetDataSet();

                            widgetVariables = scopeEntries.Where(e => e.OwnerObject == dataSet)
                                                  .SelectMany(e => e.Children.Where(c => c.Name == "List"))
                                                  .SelectMany(e => e.Children.Where(c => c.Name == "Current"));
                        }
                    }
                }
                else
                {
                    // Otherwise the enclosing record-list widget's "<name>.List.Current" entry is
                    // looked up in scope.
                    var parentWidget = widget.FindParentWidgetThatBehavesAs<IRecordListCompositeWidget>(true);
                    if (parentWidget != null)
                    {
                        widgetVariables = argumentsOwner
                            .AsAbstractObject
                            .Scope
                            .Lookup(parentWidget.NameForScope + ".List.Current", ScopeLookupKind.NotFunction)
                            .ToEnumerable();
                    }
                }
                
                // The widget path returns here without sorting and never adds the flow-node
                // candidates below.
                return variables.Concat(widgetVariables).Where(v => !usedValues.Contains(v.FullDisplayName));
            }

            // Looks at most 3 links upstream of the argument owner's node.
            var nearFlowNodes = GetCloseFlowNodes(argumentsOwner, levels: 3);
            // Entries not owned by a node, and screen data sets, always pass. Other nodes pass
            // only if they have incoming links and lie among the nearby upstream nodes.
            Func<ScopeEntry, bool> isCloseOrGlobal = e => !(e.OwnerObject is AbstractNode node) ||
                                                          e.OwnerObject is NRNodes.WebScreenDataSet ||
                                                          (!node.InLinks.IsEmpty() && nearFlowNodes.Contains(node));

            var widgetLocalVariables = scopeEntries.Where(c => c.OwnerObject is NRFlows.DataScreenActionFlow)
                                                   .SelectMany(a => a.Children)
                                                   .Where(c => c.OwnerObject is Variables.AbstractOutputParameter);

            var actionVariables = scopeEntries.Where(c => c.OwnerObject is AbstractExecuteAction a &&
                                                          isCloseOrGlobal(c) &&
                                                          !a.Action.OutputParameters.IsEmpty())
                                              .SelectMany(a => a.Children);

            var dataActions = scopeEntries.Where(c => c.OwnerObject is AbstractQuery && isCloseOrGlobal(c));

            var dataActionLists = dataActions.SelectMany(e => e.Children.Where(c => c.Name == "List"));
            var dataActionCurrents = dataActionLists.SelectMany(e => e.Children.Where(c => c.Name == "Current"));

            var values = variables.Concat(widgetVariables)
                            .Concat(dataActionCurrents)
                            .Concat(dataActionLists)
                            .Concat(widgetLocalVariables)
                            .Concat(actionVariables);

            if (forEmptyCheck)
            {
                // Stops at the first unused candidate, since the caller only needs to know whether
                // one exists.
                var val = values.FirstOrDefault(val => !usedValues.Contains(val.FullDisplayName));
                return val == null ? Enumerable.Empty<ScopeEntry>() : val.ToEnumerable();
            }
            else
            {
                return values.Where(v => !usedValues.Contains(v.FullDisplayName))
                             .OrderBy(entry => entry);
            }
        }

        /// <summary>
        /// Breadth-first walk over incoming links. Example with levels 3: direct predecessors are
        /// level 1, theirs level 2, then level 3, whose own links are not followed. Without a
        /// visited set, a node reached along several paths appears more than once; the level bound
        /// keeps loops finite.
        /// </summary>
        private static IEnumerable<AbstractNode> GetCloseFlowNodes(IInputParametersConsumer argumentsOwner, int levels)
        {
            var initialNode = argumentsOwner.AsAbstractObject.FindParentOrSelf<AbstractNode>();
            var flowNodes = new List<AbstractNode>();

            if (initialNode != null)
            {
                var queue = new Queue<(AbstractNode node, int level)>(initialNode.InLinks.Select(static l => (l.SourceNode, 1)));
                while (!queue.IsEmpty())
                {
                    var tuple = queue.Dequeue();
                    flowNodes.Add(tuple.node);
                    if (tuple.level < levels)
                    {
                        foreach (var link in tuple.node.InLinks)
                        {
                            queue.Enqueue((link.SourceNode, tuple.level + 1));
                        }
                    }
                }
            }

            return flowNodes;
        }

        /// <summary>
        /// Hides names used by the other extended events, while the event being edited keeps its
        /// own name available. Items from the source must be PredefinedValue for the cast to
        /// succeed.
        /// </summary>
        protected static IEnumerable<PredefinedValue> GetExtendedEventNameSuggestions(IObjectWithExtendedEvents objectWithExtendedEvents, ExtendedEvent extendedEvent)
        {
            return objectWithExtendedEvents.GetExtendedEventNameSuggestions(false).Where(evt => !objectWithExtendedEvents.ExtendedEvents.Where(e => e != extendedEvent).Select(e => e.EventName).LegacyToHashSet().Contains(evt.Name)).Cast<PredefinedValue>();
        }

        /// <summary>
        /// Names used by the other extended properties are removed. Except also drops duplicates
        /// before each name becomes an entry.
        /// </summary>
        protected static IEnumerable<PredefinedValue> GetExtendedPropertyNameSuggestions(IObjectWithExtendedProperties objectWithExtendedProperties, AbstractExtendedProperty extendedProp)
        {
            var props = objectWithExtendedProperties.GetBasicExtendedPropertiesPredefinedValues();
            var usedProps = objectWithExtendedProperties.ExtendedProperties.Where(extProp => extProp != extendedProp).Select(static extProp => extProp.AttributeName);
            return props.Except(usedProps).Select(static str => new PredefinedValue(str, Icon.Empty, str, true));
        }

        /// <summary>
        /// Layered walk over non-comment incoming links, with n itself as layer 0. Example with
        /// limit 3: n, its direct predecessors, then theirs. Each node appears once, in discovery
        /// order, and GetScopeEntries uses that index as priority, so n gets 0.
        /// </summary>
        internal static IEnumerable<AbstractNode> GetPrecedingNodes(AbstractNode n, int limit=3){
            List<AbstractNode> result = new List<AbstractNode>();
            HashSet<AbstractNode> frontier = new HashSet<AbstractNode>{n};
            HashSet<AbstractNode> added = new HashSet<AbstractNode>();
            while (limit-- > 0 && !frontier.IsEmpty())
            {
                foreach (var node in frontier.ToList())
                {
                    if (added.Add(node))
                    {
                        result.Add(node);
                    }
                    foreach (var nodelink in node.NonCommentInLinks)
                        frontier.Add(nodelink.SourceNode);
                }
                // Removing already-added nodes from the frontier prevents revisits. The loop
                // iterates a snapshot because the frontier is modified while it runs.
                frontier.RemoveWhere(added.Contains);
            }
            return result;
        }

        /// <summary>
        /// returns a list of entries for the given scope entry, including recursively the children of the matched scope.
        /// </summary>
        public static IEnumerable<PredefinedValue> GetSuggestionsForEntry(ScopeEntry entry, AbstractObject targetObject, PropertyDescriptor propertyDescriptor, RequiredTypes requiredTypes, bool allowReadOnlyEntries = true, IDictionary<string ,object> extraInfo=null)
        {
            var maxSuggestions = MaxSuggestionsPerScopeRootElement;
            var suggestions = new List<ScopeSuggestion>();
            var visitedEntries = new HashSet<AbstractObject>();

            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.OptimizeSuggestionCalculation)
            {
                InnerGetScopeEntries(suggestions, GetVisibleObject(targetObject), targetObject, entry, requiredTypes,
                    allowReadOnlyEntries, entry, null, 0, visitedEntries, ref maxSuggestions);
            }
            else
            {
                InnerGetScopeEntries(suggestions, GetVisibleObject(targetObject), targetObject, entry, requiredTypes,
                    allowReadOnlyEntries, entry, null, 0, ref maxSuggestions);
            }

            // Keeps only results lying below the entry and renders them through the given
            // descriptor with the extra information attached.
            return suggestions.Where(ses => ses.IsChildOfRequiredAncestor)
                .Select(ses => propertyDescriptor.ToPresenter(null, ses.scopeEntry, extraInfo)).ToArray();
        }

        /// <summary>
        /// The scope comes from the original object, but filtering is done relative to its nearest
        /// user-visible ancestor. Entries owned by a preceding flow node get that node's index as
        /// priority; all others get int.MaxValue and sort last.
        /// </summary>
        private static IEnumerable<ScopeSuggestion> GetScopeEntries(AbstractObject targetObject, PropertyDescriptor propertyDescriptor, RequiredTypes requiredTypes, bool allowReadOnlyEntries, ScopeEntry requiredAncestor, string nameFilter)
        {
            var list = new List<ScopeSuggestion>();
            var scope = targetObject.Scope;
            var originalObj = targetObject;
            targetObject = GetVisibleObject(targetObject);

            // Hidden query entries and entries in folders irrelevant to this property are removed
            // before the walk.
            var entries = scope.Children.WithoutInvisibleQueryEntries(targetObject)
                                        .Where(entry => IsChildOfRelevantFolderForContext(targetObject, entry, propertyDescriptor));

            // process AbstractNode Entries List
            var nodeEntries = new Dictionary<AbstractNode, int>();
            if (targetObject is AbstractNode abstractNode)
            {
                var nodes = GetPrecedingNodes(abstractNode);
                int i = 0;
                foreach (var x in nodes)
                {
                    nodeEntries[x] = i++;
                }
            }

            entries = entries.OrderBy(childEntry => childEntry);

            // Shared across all root entries, so an owner visited under one root is treated as
            // already seen under the next.
            var visitedEntries = new HashSet<AbstractObject>();
            foreach (var childEntry in entries)
            {
                // The budget is reset for each root entry, so one large root cannot crowd out the
                // rest.
                var maxSuggestions = MaxSuggestionsPerScopeRootElement;
                var nodeEntry = int.MaxValue;
                if (childEntry.OwnerObject is AbstractNode ownerNode && ownerNode is AbstractNode && nodeEntries.ContainsKey(ownerNode))
                {
                    nodeEntry = nodeEntries[ownerNode];
                }


                if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.OptimizeSuggestionCalculation)
                {
                    InnerGetScopeEntries(list, targetObject, originalObj, childEntry, requiredTypes, allowReadOnlyEntries, requiredAncestor, nameFilter,nodeEntry, visitedEntries, ref maxSuggestions);
                } else
                {
                    InnerGetScopeEntries(list, targetObject, originalObj, childEntry, requiredTypes, allowReadOnlyEntries, requiredAncestor, nameFilter, nodeEntry, ref maxSuggestions);
                }

            }

            return list;
        }

        /// <summary>
        /// Inside a DataTable, only the "Attributes" folder counts. Query owners always count.
        /// "Locals" and "Widgets" depend on the property and the context, and every other folder
        /// counts.
        /// </summary>
        private static bool IsChildOfRelevantFolderForContext(AbstractObject propertyOwner, ScopeEntry entry, PropertyDescriptor propertyDescriptor)
        {
           if (propertyOwner.IsInside<DataTable>())
           {
               return entry.ScopeTreeFolder == "Attributes";
           }

           if (entry.OwnerObject is Nodes.AbstractQuery)
           {
               return true;
           }

           var entryFolder = entry.ScopeTreeFolder;

           if ((entryFolder == "Locals") || (entryFolder == "Widgets"))
           {
               return  ScopeUtils.IsRelevantFolderForScope(propertyOwner,propertyDescriptor, entry.GetScopeTreeFolderForContext());
           }

           return true;
        }

        /// <summary>
        /// Returns obj itself when it is visible; otherwise climbs parents until one is.
        /// </summary>
        private static AbstractObject GetVisibleObject(AbstractObject obj)
        {
            while (!obj.IsUserVisible)
            {
                obj = obj.GetParent();
            }

            return obj;
        }

        /// <summary>
        /// Recursive walker. Each entry either fails a filter and is skipped with its subtree, is
        /// added as a match and its children are not explored, or is passed through to its
        /// children. maxSuggestions is shared by ref across the whole recursion.
        /// </summary>
        private static void InnerGetScopeEntries(IList<ScopeSuggestion> list, AbstractObject targetObject, AbstractObject originalTargetObject, ScopeEntry entry, RequiredTypes requiredTypes, bool allowReadOnlyEntries, ScopeEntry requiredAncestor, string nameFilter, int suggestionPriority, ref int maxSuggestions)
        {
            // Roots must not reach here; callers pass the root's children.
            DebugExtensions.MustNotBe<ScopeEntryRoot>(entry);
            if (entry.IsFunction)
            {
                return;
            }

            // When looking to the Scope for anything filter out root entries that are not "Variables"
            if (entry.IsAggregatorScopeEntry)
            {
                // Among aggregator entries, only Session (except when an identifier type is
                // required), Entities, MetaEntities and Roles are walked.
                if (entry.Name == "Session")
                {
                    if (requiredTypes.Matches(TypeKind.Identifier))
                    {
                        // block variables for identifier types
                        return;
                    }
                }
                else if (!entry.Name.IsOneOf("Entities", "MetaEntities", "Roles"))
                {
                    return;
                }
            }

            if (requiredTypes.Matches(TypeKind.GenericList) || requiredTypes.Matches(TypeKind.List)) 
            {
                //if we need a list of records, it can only be a valid list of records inside of a dynamic datasource
                if(!VerifyUtils.IsValidWithinScreenDataSource(targetObject, entry))
                {
                    return;
                }
            }

            // Make sure we don't allow any direct recursion
            var owner = entry.OwnerObject;

            // Ownership filters: no self-reference, only attributes inside lambda arguments, no
            // values the mapping target itself refers to, and query results for server widgets
            // only when a compound type is required.
            if (owner != null)
            {
                if (owner == targetObject)
                {
                    // no direct or indirect self-reference
                    return;
                }

                if ((originalTargetObject is Argument arg) && arg.IsLambdaExpression && !(owner is AbstractAttribute))
                {
                    // only filtering inside of a lambda expression, to allow additions of local variables
                    return;
                }


                // A mapping source must not offer what its own conversion target refers to, either
                // through an enclosing assignment's variable or through the mapped property's
                // expression.
                if (targetObject is AttributeMappingSource targetAttributeMappingSource)
                {
                    var targetTypeConversion = targetAttributeMappingSource.Parent.Parent;
                    if (targetTypeConversion.Parent is Assignment targetAssignment && ExpressionRefersObject(targetAssignment.Variable, entry.OwnerObject))
                    {
                        return;
                    }
                    if ((targetTypeConversion.Parent as IObjectWithTypeConversions) is { } targetObjectWithType && 
                        ExpressionRefersObject(targetObjectWithType.PropertyForMapping.AsPropertyDescriptor.GetValue(((IImportTarget)targetObjectWithType).Object) as AbstractExpression, entry.OwnerObject))
                    {
                        return;
                    }
                }

                if (owner is Nodes.AbstractQuery && targetObject is AbstractServerWebWidget)
                {
                    if (requiredTypes.SingleType == null || !(requiredTypes.SingleType.Type is ICompoundType))
                    {
                        //not assignable to widgets in queries that dont return structures
                        return;
                    }
                }

                // Skips an attribute whose type uses a record already among this entry's
                // ancestors, so a self-referencing structure does not unfold without end.
                if (owner is AbstractStructureAttribute ownerAttribute)
                {
                    // avoid recursive attribute scope
                    var ancestorNamedRecords = ownerAttribute.Type.GetNamedRecordsInUse();
                    for (var parent = entry.Parent; parent != null; parent = parent.Parent)
                    {
                        if (ancestorNamedRecords.Contains(parent.OwnerObject))
                        {
                            return;
                        }
                    }
                }
            }

            // True when the entry is the required ancestor or lies above it, meaning the walk must
            // pass through it. Such entries skip the runtime-property and any-type filters below.
            bool isChildOfRequiredAncestor = requiredAncestor != null && (requiredAncestor == entry || requiredAncestor.IsChildOf(entry));
            if (!isChildOfRequiredAncestor)
            {
                // Runtime properties are hidden unless the filter is "Id" or the property is
                // "Value". They are also hidden whenever any type is acceptable, or when the
                // property is not in the allowed list.
                if (entry is RuntimeProperty runtimeProperty
                    && nameFilter != "Id" && runtimeProperty.Name != "Value")
                {
                    
                    if(requiredTypes.AllowsAnyType || !ShouldShowRuntimePropertyInSuggestions(runtimeProperty, targetObject))
                    {
                        // Unless user is explicitly typing a name that matches a runtime property, hide all runtime properties by default
                        // Should the user delete the filter and open the dropdown manually, we will list all available runtime properties
                        return;
                    }
                }

                // With no type constraint, only entries without an owner or owned by variables,
                // records or attributes are kept.
                if (requiredTypes.AllowsAnyType && entry.OwnerObject != null &&
                    !(entry.OwnerObject is AbstractVariable) &&
                    !(entry.OwnerObject is AbstractRecord) && !(entry.OwnerObject is AbstractAttribute))
                {
                    return;
                }
            }

            // Make sure the current entry type is valid
            // We do not check for the scope entry type here, but rather if a member of this type could be.
            if (entry.Type != null)
            {
                if (allowReadOnlyEntries || !entry.IsReadOnly)
                {
                    // Matching entries on the path to the required ancestor are not added, so the
                    // walk continues through them.
                    if (requiredTypes.Matches(entry) && !((entry == requiredAncestor) || isChildOfRequiredAncestor))
                    {

                        var typeAsAnonymousStructure = entry.Type as AnonymousStructure;
                        var typeAsRecord = requiredTypes.SingleType == null ? null : requiredTypes.SingleType.Type as AbstractNamedRecord;
                        // An anonymous structure that converts implicitly to the required record
                        // is not added here; the walk falls through to its children instead.
                        if (typeAsAnonymousStructure == null || typeAsRecord == null || !typeAsAnonymousStructure.HasImplicitCastTo(typeAsRecord))
                        {
                            // Stored as IsChildOfRequiredAncestor: true when the entry lies below
                            // the required ancestor.
                            bool hasChildren = requiredAncestor != null && entry.IsChildOf(requiredAncestor);
                            bool allowExplicitCast = requiredTypes.AllowsSubtypingConversions && !requiredTypes.Matches(entry, false);
                            bool anyChildAdded = false;

                            // When subtyping is allowed and the strict match fails, the children
                            // are tried first. The entry itself is added only if none of them was.
                            if (allowExplicitCast)
                            {
                                // iterate children to see if any of them match
                                var beforeCount = list.Count;
                                foreach (var childEntry in entry.Children.OrderBy(childEntry => childEntry))
                                {
                                    InnerGetScopeEntries(list, targetObject, originalTargetObject, childEntry,
                                        requiredTypes, allowReadOnlyEntries, requiredAncestor, nameFilter,
                                        suggestionPriority, ref maxSuggestions);

                                    if (maxSuggestions <= 0)
                                    {
                                        break;
                                    }
                                }
                                anyChildAdded = beforeCount != list.Count;
                            }

                            if (!anyChildAdded)
                            {
                                list.Add(new ScopeSuggestion
                                {
                                    scopeEntry = entry, 
                                    MatchesNameFilter = IsSuggestionNameFilterMatch(nameFilter, entry), 
                                    IsChildOfRequiredAncestor = hasChildren, 
                                    SuggestionPriority = suggestionPriority
                                });

                                //Because the Primitive Types are Left at the end
                                //we need to ignore the StaticRecords in this calculation
                                //to avoid cutting them out when more than 20 records are available in the state
                                if (!(entry.OwnerObject is StaticRecord) && !(entry.OwnerObject is ReferenceStaticRecord))
                                {
                                    maxSuggestions--;
                                }
                            }
                            // A matched entry's own children are not explored.
                            return;
                        }
                    }
                }

            }

            // Children are visited in sorted order. Once the budget reaches 0, the walk of this
            // subtree stops.
            foreach (var childEntry in entry.Children.OrderBy(childEntry => childEntry))
            {

                InnerGetScopeEntries(list, targetObject, originalTargetObject, childEntry, requiredTypes, allowReadOnlyEntries, requiredAncestor, nameFilter,suggestionPriority, ref maxSuggestions);
                if (maxSuggestions <= 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This iterative version behaves differently from the old version, bringing matches earlier (on the left in the autocomplete),
        ///  and respects the child-parent relationships. The original function would not respect these, and insert parent and child elements all
        ///  together when a parent or child could would match, but not all children.
        /// </summary>
        private static void InnerGetScopeEntries(IList<ScopeSuggestion> list, AbstractObject targetObject, AbstractObject originalTargetObject, ScopeEntry scopeEntry, RequiredTypes requiredTypes, bool allowReadOnlyEntries, ScopeEntry requiredAncestor, string nameFilter, int suggestionPriority, HashSet<AbstractObject> visitedEntries, ref int maxSuggestions)
        {
            DebugExtensions.MustNotBe<ScopeEntryRoot>(scopeEntry);

            // Use explicit stack to avoid recursion limits
            var stack = new Stack<ScopeEntry>();
            stack.Push(scopeEntry);

            // Once the budget is exhausted, anything left on the stack is abandoned.
            while (stack.Count > 0 && maxSuggestions > 0)
            {
                var entry = stack.Pop();
                // A revisited owner not on the path to the required ancestor is handled without
                // filters. The entry is added if its owner is already listed, and each child with
                // its owner or a descendant's owner already listed is pushed so that path is
                // listed too.
                if (entry.OwnerObject != null && !visitedEntries.Add(entry.OwnerObject) && !IsRequiredAncestorOrItsAncestor(entry, requiredAncestor))
                {
                    // If we've already visited this entry we just need to make sure all of its children are in the final list
                    // We can do this by checking if any one of the children is already contained on the list
                    var anyChildAdded = entry.Children.Where(l => IsOwnerOrDescendantInList(l, list));
                    if (list.Any(l => l.scopeEntry.OwnerObject == entry.OwnerObject))
                    {
                        AddToSuggestionsList(entry, list, requiredAncestor, nameFilter, suggestionPriority, ref maxSuggestions);
                    }

                    if (anyChildAdded.Any())
                    {
                        // make sure all of these are added for listing
                        foreach (var childEntry in anyChildAdded)
                        {
                            stack.Push(childEntry);
                        }
                    }

                    continue;
                }

                if (entry.IsFunction)
                {
                    continue;
                }

                // When looking to the Scope for anything filter out root entries that are not "Variables"
                if (entry.IsAggregatorScopeEntry)
                {
                    if (entry.Name == "Session")
                    {
                        if (requiredTypes.Matches(TypeKind.Identifier))
                        {
                            // block variables for identifier types
                            continue;
                        }
                    }
                    else if (!entry.Name.IsOneOf("Entities", "MetaEntities", "Roles"))
                    {
                        continue;
                    }
                }

                if (requiredTypes.Matches(TypeKind.GenericList) || requiredTypes.Matches(TypeKind.List))
                {
                    //if we need a list of records, it can only be a valid list of records inside of a dynamic datasource
                    if (!VerifyUtils.IsValidWithinScreenDataSource(targetObject, entry))
                    {
                        continue;
                    }
                }

                // Make sure we don't allow any direct recursion
                var owner = entry.OwnerObject;

                if (owner != null)
                {
                    if (owner == targetObject)
                    {
                        // no direct or indirect self-reference
                        continue;
                    }

                    if ((originalTargetObject is Argument arg) && arg.IsLambdaExpression && !(owner is AbstractAttribute))
                    {
                        // only filtering inside of a lambda expression, to allow additions of local variables
                        continue;
                    }


                    if (targetObject is AttributeMappingSource targetAttributeMappingSource)
                    {
                        var targetTypeConversion = targetAttributeMappingSource.Parent.Parent;
                        if (targetTypeConversion.Parent is Assignment targetAssignment && ExpressionRefersObject(targetAssignment.Variable, entry.OwnerObject))
                        {
                            continue;
                        }

                        if ((targetTypeConversion.Parent as IObjectWithTypeConversions) is { } targetObjectWithType &&
                            ExpressionRefersObject(targetObjectWithType.PropertyForMapping.AsPropertyDescriptor.GetValue(((IImportTarget)targetObjectWithType).Object) as AbstractExpression, entry.OwnerObject))
                        {
                            continue;
                        }
                    }

                    if (owner is Nodes.AbstractQuery && targetObject is AbstractServerWebWidget)
                    {
                        if (requiredTypes.SingleType == null || !(requiredTypes.SingleType.Type is ICompoundType))
                        {
                            //not assignable to widgets in queries that dont return structures
                            continue;
                        }
                    }

                    if (owner is AbstractStructureAttribute ownerAttribute)
                    {
                        // avoid recursive attribute scope
                        if (IsAttributeTypeInEntryAncestors(ownerAttribute, entry))
                            continue;
                    }
                }

                // Same meaning as in the recursive walker: the entry is the required ancestor or
                // lies above it.
                bool isChildOfRequiredAncestor = IsRequiredAncestorOrItsAncestor(entry, requiredAncestor);
                if (!isChildOfRequiredAncestor)
                {
                    var runtimeProperty = entry as RuntimeProperty;
                    if (runtimeProperty != null
                        && nameFilter != "Id" && runtimeProperty.Name != "Value")
                    {

                        if (requiredTypes.AllowsAnyType || !ShouldShowRuntimePropertyInSuggestions(runtimeProperty, targetObject))
                        {
                            // Unless user is explicitly typing a name that matches a runtime property, hide all runtime properties by default
                            // Should the user delete the filter and open the dropdown manually, we will list all available runtime properties
                            continue;
                        }
                    }

                    if (requiredTypes.AllowsAnyType && entry.OwnerObject != null &&
                        !(entry.OwnerObject is AbstractVariable) &&
                        !(entry.OwnerObject is AbstractRecord) && !(entry.OwnerObject is AbstractAttribute))
                    {
                        continue;
                    }
                }

                // Make sure the current entry type is valid
                // We do not check for the scope entry type here, but rather if a member of this type could be.
                if (entry.Type != null)
                {
                    if (allowReadOnlyEntries || !entry.IsReadOnly)
                    {
                        if (requiredTypes.Matches(entry) && !((entry == requiredAncestor) || isChildOfRequiredAncestor))
                        {

                            var typeAsAnonymousStructure = entry.Type as AnonymousStructure;
                            var typeAsRecord = requiredTypes.SingleType == null ? null : requiredTypes.SingleType.Type as AbstractNamedRecord;
                            if (typeAsAnonymousStructure == null || typeAsRecord == null || !typeAsAnonymousStructure.HasImplicitCastTo(typeAsRecord))
                            {
                                bool allowExplicitCast = requiredTypes.AllowsSubtypingConversions && !requiredTypes.Matches(entry, false);
                                bool anyChildAdded = false;

                                if (allowExplicitCast)
                                {
                                    // iterate children to see if any of them match
                                    var beforeCount = list.Count;
                                    foreach (var childEntry in entry.Children.OrderBy(childEntry => childEntry))
                                    {
                                        InnerGetScopeEntries(list, targetObject, originalTargetObject, childEntry,
                                                             requiredTypes, allowReadOnlyEntries, requiredAncestor, nameFilter,
                                                             suggestionPriority, visitedEntries, ref maxSuggestions);

                                        if (maxSuggestions <= 0)
                                        {
                                            break;
                                        }
                                    }
                                    anyChildAdded = beforeCount != list.Count;
                                }

                                if (!anyChildAdded)
                                {
                                    AddToSuggestionsList(entry,list, requiredAncestor, nameFilter, suggestionPriority, ref maxSuggestions);
                                }
                                // A matched entry's own children are not pushed.
                                continue;
                            }
                        }
                    }

                }
                // Reached only for entries that passed every filter without being added.
                PushChildrenInVisitOrder(stack, entry);
            }
        }

        /// <summary>
        /// True when entry is the required ancestor or one of its ancestors; false when there is no
        /// required ancestor.
        /// </summary>
        private static bool IsRequiredAncestorOrItsAncestor(ScopeEntry entry, ScopeEntry requiredAncestor)
        {
            return requiredAncestor != null && (requiredAncestor == entry || requiredAncestor.IsChildOf(entry));
        }

        /// <summary>
        /// Example: children A, B, C are pushed as C, B, A, so A is popped first.
        /// </summary>
        private static void PushChildrenInVisitOrder(Stack<ScopeEntry> stack, ScopeEntry entry)
        {
            foreach (var childEntry in entry.Children.OrderByDescending(childEntry => childEntry))
            {
                stack.Push(childEntry);
            }
        }

        /// <summary>
        /// True when a record used by the attribute's type owns any ancestor of the entry. It is
        /// the same guard the recursive walker writes inline.
        /// </summary>
        private static bool IsAttributeTypeInEntryAncestors(AbstractStructureAttribute attr, ScopeEntry entry)
        {
            foreach (var ancestorRecord in attr.Type.GetNamedRecordsInUse())
            {
                for (var recordEntry = entry.Parent; recordEntry != null; recordEntry = recordEntry.Parent)
                {
                    if (recordEntry.OwnerObject == ancestorRecord)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An empty filter never matches. Underscores are removed and case is ignored, and either
        /// the name alone or the parent name joined with the name may match. Example: filter
        /// "Customer_Name" becomes "CustomerName", so entry "Name" under "Customer" matches. The
        /// entry must have a parent.
        /// </summary>
        public static bool IsSuggestionNameFilterMatch(string nameFilter, ScopeEntry entry)
        {

            string NormalizeName(string s) => s?.Replace("_", null);

            if (StringUtils.IsEmpty(nameFilter))
            {
                return false;
            }

            nameFilter = NormalizeName(nameFilter);
            var entryName = NormalizeName(entry.Name);

            if (entryName.EqualsIgnoreCase(nameFilter)) return true;

            if (!StringUtils.IsEmpty(entry.Parent.Name))
            {
                var fullName = NormalizeName(entry.Parent.Name) + entryName;
                return fullName.EqualsIgnoreCase(nameFilter) || fullName.EndsWithSegment(nameFilter);
            }

            return false;
        }

        /// <summary>
        /// Depth-first search for any owner in the subtree that is in the set.
        /// </summary>
        private static bool IsOwnerOrDescendantInSet(ScopeEntry entry, HashSet<AbstractObject> ownerObjectsSet)
        {
            if (ownerObjectsSet.Contains(entry.OwnerObject))
                return true;

            foreach (var c in entry.Children)
            {
                if (IsOwnerOrDescendantInSet(c, ownerObjectsSet))
                    return true;
            }


            return false;
        }

        /// <summary>
        /// Rebuilds the owner set from the current list on every call, so it reflects additions
        /// made earlier in the walk.
        /// </summary>
        private static bool IsOwnerOrDescendantInList(ScopeEntry entry, IList<ScopeSuggestion> list)
        {
            var ownerList = new HashSet<AbstractObject>(list.Select(l => l.scopeEntry.OwnerObject));
            return IsOwnerOrDescendantInSet(entry, ownerList);
        }


        /// <summary>
        /// Here IsChildOfRequiredAncestor means the entry lies below the ancestor. Each addition
        /// spends one unit of budget unless the owner is a static record.
        /// </summary>
        private static void AddToSuggestionsList(ScopeEntry entry, IList<ScopeSuggestion> list, ScopeEntry requiredAncestor, string nameFilter, int suggestionPriority, ref int maxSuggestions)
        {
            bool isChildOfRequiredAncestor = requiredAncestor != null && entry.IsChildOf(requiredAncestor);
            list.Add(new ScopeSuggestion
            {
                scopeEntry = entry,
                MatchesNameFilter = IsSuggestionNameFilterMatch(nameFilter, entry),
                IsChildOfRequiredAncestor = isChildOfRequiredAncestor,
                SuggestionPriority = suggestionPriority
            });

            //Because the Primitive Types are Left at the end
            //we need to ignore the StaticRecords in this calculation
            //to avoid cutting them out when more than 20 records are available in the state
            if (!(entry.OwnerObject is StaticRecord) && !(entry.OwnerObject is ReferenceStaticRecord))
            {
                maxSuggestions--;
            }
        }

        /// <summary>
        /// A null expression refers to nothing.
        /// </summary>
        private static bool ExpressionRefersObject(AbstractExpression expr, AbstractObject obj) =>
            expr != null && expr.ReferedObjects.Contains(obj);
        

        #endregion
    }
}
