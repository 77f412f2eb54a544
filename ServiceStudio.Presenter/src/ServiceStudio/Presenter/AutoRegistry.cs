/*
 * Provides self-registering plug-in points for the property panel. Generic base classes add each
 * new extender or transformer instance to a static, lock-guarded registry from their constructors.
 * Static registries then pick matching instances for a model object: every applicable property
 * extender contributes descriptors, while collection extenders and property transformers use only
 * the first match. The same code supplies the default factory for logging, tracing and meeting
 * providers. It also builds a date-and-version access seed, prompts for a support password, and
 * checks access codes against the runtime before logging a telemetry event.
 */
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter.DependenciesProviders;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// The self-referencing type parameter ties each concrete extender to its own AutoRegistryType
    /// base, and constructing an instance is what registers it, so a subclass never instantiated
    /// contributes nothing.
    /// </summary>
    public abstract class AutoRegistryPropertyExtender<ConcretePropertyExtender, ObjectType> : AutoRegistryType<ConcretePropertyExtender>, IPropertyExtender
        where ConcretePropertyExtender : AutoRegistryPropertyExtender<ConcretePropertyExtender, ObjectType>, new()
        where ObjectType : class
    {
        protected abstract IEnumerable<PropertyDescriptor> GetProperties(ObjectType obj, MergeContext mergeContext, bool forFindText);

        protected AutoRegistryPropertyExtender() : base()
        {
            // Registration runs in the base constructor, before any derived constructor body, and
            // the registry can hand the instance out from that point on.
            PropertyExtender.Register(this);
        }

        #region AutoRegistryPropertyExtender

        /// <summary>
        /// The type pattern rejects null and objects of other types, so the typed overload only
        /// ever receives a non-null ObjectType.
        /// </summary>
        public bool AppliesTo(AbstractObject obj)
        {
            if (obj is ObjectType typedObj)
            {
                return AppliesTo(typedObj);
            }
            return false;
        }

        protected virtual bool AppliesTo(ObjectType obj)
        {
            return true;
        }

        public IEnumerable<PropertyDescriptor> GetProperties(AbstractObject obj, MergeContext mergeContext, bool forFindText)
        {
            // The as cast yields null for a non-matching object; the registry only calls this
            // after AppliesTo accepted the object, but a direct caller can still pass null
            // through.
            return GetProperties(obj as ObjectType, mergeContext, forFindText);
        }

        public IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(AbstractObject obj, List<IPropertyDescriptor> properties)
        {
            return CustomizePropertiesOrder(obj as ObjectType, properties);
        }

        /// <summary>
        /// The default keeps the caller's order unchanged; overrides may reorder, drop or add
        /// descriptors.
        /// </summary>
        protected virtual IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(ObjectType obj, List<IPropertyDescriptor> properties)
        {
            return properties;
        }

        #endregion
    }

    public static class PropertyExtender
    {
        /// <summary>
        /// Shared across threads; every read and write takes the lock on typeof(PropertyExtender).
        /// </summary>
        private static readonly HashSet<IPropertyExtender> registeredExtenders = new HashSet<IPropertyExtender>();

        public static void Register(IPropertyExtender propertyExtender)
        {
            DebugExtensions.MustBe<AutoRegistryType>(propertyExtender);
            lock (typeof(PropertyExtender))
            {
                // Add returns false for an instance already present, so a repeated registration
                // never stores the same extender twice, and that result goes to AndCheckResult.
                DebugExtensions.AndCheckResult(registeredExtenders.Add(propertyExtender));
            }
        }

        /// <summary>
        /// Overload for callers that do not need to know which extenders contributed.
        /// </summary>
        public static IEnumerable<PropertyDescriptor> ExtendedProperties(AbstractObject obj, MergeContext mergeContext, bool forFindText)
        {
            return ExtendedProperties(obj, mergeContext, forFindText, out _);
        }

        /// <summary>
        /// Applicability is evaluated under the lock and materialized with ToArray, so later
        /// registrations cannot change the chosen set. GetProperties runs lazily outside the lock,
        /// and each enumeration of the result calls the extenders again.
        /// </summary>
        public static IEnumerable<PropertyDescriptor> ExtendedProperties(AbstractObject obj, MergeContext mergeContext, bool forFindText, out IEnumerable<IPropertyExtender> extenders)
        {
            lock (typeof(PropertyExtender))
            {
                extenders = registeredExtenders.Where(ezo => ezo.AppliesTo(obj)).ToArray();
            }

            return extenders.SelectMany(ezp => ezp.GetProperties(obj, mergeContext, forFindText));
        }
    }

    public abstract class AutoRegistryCollectionExtender<ConcreteCollectionExtender, ObjectType, ChildType> : AutoRegistryType<ConcreteCollectionExtender>, ICollectionExtender
        where ConcreteCollectionExtender : AutoRegistryCollectionExtender<ConcreteCollectionExtender, ObjectType, ChildType>, new()
        where ObjectType : class
        where ChildType : class
    {
        protected abstract IEnumerable<PropertyDescriptor> ExtendCollection(ObjectType ownerObject, IEnumerable<ChildType> children, CollectionIndex index, MergeContext context, bool forFindText);

        protected AutoRegistryCollectionExtender() : base()
        {
            CollectionExtender.Register(this);
        }


        #region AutoRegistryCollectionExtender

        public bool AppliesTo(AbstractObject obj, IEnumerable<AbstractObject> children, CollectionIndex index)
        {
            // The owner must be ObjectType and every child ChildType. For three children where one
            // is another type or null, the counts are 3 versus 2 and the extender is skipped. The
            // children sequence is enumerated twice here and once more by the cast, so it needs to
            // be re-enumerable.
            if (!(obj is ObjectType typedObj && children.Count() == children.OfType<ChildType>().Count()))
                return false;

            return AppliesTo(typedObj, children.Cast<ChildType>(), index);
        }

        protected virtual bool AppliesTo(ObjectType obj, IEnumerable<ChildType> collection, CollectionIndex index)
            => true;

        public IEnumerable<PropertyDescriptor> ExtendCollection(AbstractObject ownerObject, IEnumerable<AbstractObject> children, CollectionIndex index, MergeContext context, bool forFindText)
        {
            return ExtendCollection(ownerObject as ObjectType, children.Cast<ChildType>(), index, context, forFindText);
        }

        #endregion
    }

    public static class CollectionExtender
    {
        private static readonly HashSet<ICollectionExtender> registeredExtenders = new HashSet<ICollectionExtender>();
        public static void Register(ICollectionExtender collectionExtender)
        {
            DebugExtensions.MustBe<AutoRegistryType>(collectionExtender);
            lock (typeof(CollectionExtender))
            {
                DebugExtensions.AndCheckResult(registeredExtenders.Add(collectionExtender));
            }
        }

        /// <summary>
        /// Only one collection extender contributes: the first, in the set's enumeration order,
        /// whose AppliesTo accepts. With no match, the result is empty rather than null.
        /// </summary>
        public static IEnumerable<PropertyDescriptor> ExtendCollection(AbstractObject obj, IEnumerable<AbstractObject> children, CollectionIndex index, MergeContext mergeContext, bool forFindText)
        {
            ICollectionExtender firstMatchingExtender;
            lock (typeof(CollectionExtender))
            {
                firstMatchingExtender = registeredExtenders.Where(ezn => ezn.AppliesTo(obj, children, index)).FirstOrDefault();
            }

            if (firstMatchingExtender != null)
            {
                // Called outside the lock, so the extender's own work does not block registration
                // or other lookups.
                return firstMatchingExtender.ExtendCollection(obj, children, index, mergeContext, forFindText);
            }

            return Enumerable.Empty<PropertyDescriptor>();
        }
    }

    public abstract class AutoRegistryPropertyTransformer<ConcretePropertyTransformer, ObjectType> : AutoRegistryType<ConcretePropertyTransformer>, IPropertyTransformer
        where ConcretePropertyTransformer : AutoRegistryPropertyTransformer<ConcretePropertyTransformer, ObjectType>, new()
        where ObjectType : class
    {
        /// <summary>
        /// Receives the original descriptor and returns the one to show in its place.
        /// </summary>
        protected abstract IPropertyDescriptor TransformProperty(ObjectType obj, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText);

        protected AutoRegistryPropertyTransformer() : base()
        {
            PropertyTransformer.Register(this);
        }

        #region AutoRegistryPropertyTransformer

        public bool AppliesTo(AbstractObject obj)
        {
            if (obj is ObjectType typedObj)
            {
                return AppliesTo(typedObj);
            }
            else
            {
                return false;
            }
        }

        protected virtual bool AppliesTo(ObjectType obj)
        {
            return true;
        }

        public IPropertyDescriptor TransformProperty(AbstractObject ownerObject, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText)
        {
            return TransformProperty(ownerObject as ObjectType, originalProperty, mergeContext, forFindText);
        }

        #endregion
    }

    public static class PropertyTransformer
    {
        private static readonly HashSet<IPropertyTransformer> registeredTransformers = new HashSet<IPropertyTransformer>();
        public static void Register(IPropertyTransformer PropertyTransformer)
        {
            DebugExtensions.MustBe<AutoRegistryType>(PropertyTransformer);
            lock (typeof(PropertyTransformer))
            {
                DebugExtensions.AndCheckResult(registeredTransformers.Add(PropertyTransformer));
            }
        }

        /// <summary>
        /// Transformers do not chain: the first accepting transformer alone decides the result.
        /// With none, the original descriptor comes back unchanged, so callers can always use the
        /// return value in place of the input.
        /// </summary>
        public static IPropertyDescriptor TransformProperty(AbstractObject obj, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText)
        {
            IPropertyTransformer firstMatchingTransformer;
            lock (typeof(PropertyTransformer))
            {
                firstMatchingTransformer = registeredTransformers.Where(ezr => ezr.AppliesTo(obj)).FirstOrDefault();
            }

            if (firstMatchingTransformer != null)
            {
                return firstMatchingTransformer.TransformProperty(obj, originalProperty, mergeContext, forFindText);
            }
            else
            {
                return originalProperty;
            }
        }

        /// <summary>
        /// Walks from obj up through GetParent to the root, starting at 1 and adding one for each
        /// visible RecordLiteralField and each ListLiteralItem on the path, obj included. Example:
        /// a list item inside a visible record field inside a non-literal parent gives 1 + 1 + 1 =
        /// 3. A null obj gives 1.
        /// </summary>
        internal static int CountVisibleLiteralItems(this AbstractObject obj)
        {
            int indentLevel = 1;
            while (obj != null)
            {
                if (obj is RecordLiteralField recordLiteralField && recordLiteralField.IsVisibleInProperties)
                {
                    indentLevel += 1;
                }
                else if (obj is ListLiteralItem)
                {
                    indentLevel += 1;
                }
                obj = obj.GetParent();
            }
            return indentLevel;
        }
    }

    public class ProvidersFactory : IProvidersFactory
    {
        /// <summary>
        /// Internal and writable, so code in this assembly can swap in another factory.
        /// </summary>
        internal static IProvidersFactory Default = new ProvidersFactory();

        public ILoggersProvider CreateLoggersProvider(ICustomTelemetryProvider telemetryProvider)
        {
            return new LoggerProvider(telemetryProvider);
        }

        public ITracerProvider CreateTracerProvider(ICustomTelemetryProvider owner, ILogger logger)
        {
            return new TracerProvider(FactoryHelper.CreateTracer("ServiceStudio.Model", ServiceStudio.Common.Versioning.Version.ToString(3), owner, logger));
        }

        public BookMeeting.IBookMeetingProvider CreateBookMeetingProvider(ITopLevelPresenter topLevelPresenter)
        {
            return new BookMeeting.BookMeetingProvider(topLevelPresenter);
        }
    }

    public static class ProtectedResourcesAccessController
    {
        private const string passwordLeftPadding = "|";

        /// <summary>
        /// Optional hook that receives the access seed; a non-null answer skips the interactive
        /// prompt.
        /// </summary>
        private static Func<string, string> passwordGetter;
        public static Func<string, string> PasswordGetter
        {
            get
            {
                return passwordGetter;
            }
            set
            {
                passwordGetter = value;
            }
        }

        [SuppressMessage("Globalization", "CA1305:The specified IFormatProvider is ignored", Justification = "Need to move to shared class - #2835963")]
        internal static string BuildAccessKey(Mode mode)
        {
            // Reads the build date from the single AssemblyBuildInfoAttribute on the entry
            // assembly, or on the executing assembly when standalone. Single throws if the
            // attribute is missing or repeated.
            var buildDate = (!Runtime.Instance.IsStandalone ? Assembly.GetEntryAssembly() : Assembly.GetExecutingAssembly())
                            .GetCustomAttributes(typeof(AssemblyBuildInfoAttribute), false)
                            .Cast<AssemblyBuildInfoAttribute>()
                            .Single().BuildDate;
            var buildDateString = buildDate.ToString("yyyyMMdd");
            var ideVersion = SystemInformation.GetIDEVersion();
            // The seed joins three parts with the padding constant: the build date as yyyyMMdd,
            // the IDE version, and the numeric Mode. A Support seed therefore ends in "|0", and
            // every seed changes with each build date and IDE version.
            return $"{buildDateString}{passwordLeftPadding}{ideVersion}{passwordLeftPadding}{(int)mode}";
        }

        internal static string PromptForPassword(string dialogTitle, ITopLevelPresenter topLevelPresenter)
        {
            // The prompt always uses the Support seed, whatever dialog title is given.
            var passwordSeed = BuildAccessKey(Mode.Support);
            var password = PasswordGetter?.Invoke(passwordSeed);
            if (password == null)
            {
                // The seed is shown in the prompt text, and the extra button copies it to the
                // clipboard.
                password = AbstractPromptInputProvider.Instance.PromptInput(dialogTitle, $"{Messages.PromptPassword_AskPassword}{passwordSeed}:", string.Empty, topLevelPresenter, null, () => { ViewImplementationProvider.Instance.ClipboardManager.CopyToClipboard(null, passwordSeed, null); }, Messages.PromptPassword_PasswordCopy);
            }
            return password;
        }

        internal enum Mode
        {
            Support = 0,
            Engineering = 1,
            Advanced = 2,
            Digital = 3
        }

        /// <summary>
        /// CheckAccess returns only Granted, Malformed or Denied.
        /// </summary>
        internal enum AccessResult
        {
            Granted = 0,
            Malformed = 1,
            Denied = 2,
            // chosen: the tree holds no value for this
            InvalidFormat = 3,
            InvalidPassword = 4,
            NoServicePresent = 5,
            OkEverythingAuthorized = 6,
            Success = 7,
            TitansKeyError = 8
        }

        /// <summary>
        /// Two gates run in order: a format check on the code, then runtime authorization of the
        /// mode's seed with that code. Only when both pass is message null and a telemetry event
        /// sent. The Denied message includes the seed.
        /// </summary>
        internal static AccessResult CheckAccess(Mode mode, string guid, out string message)
        {
            if (!IsOfficialGuid(guid))
            {
                message = $"Incorrect password! {mode}: the access code is malformed.";
                return AccessResult.Malformed;
            }

            var passwordSeed = BuildAccessKey(mode);
            if (!Runtime.Instance.AuthorizeAccessToProtectedResources(passwordSeed, guid))
            {
                message = $"Incorrect password! {mode}: {passwordSeed}";
                return AccessResult.Denied;
            }

            message = null;
            // Telemetry records the mode and only the part of the code before its first separator.
            // Math.Max keeps the Substring length non-negative if no separator were found.
            SSTelemetry.SystemEvent.Generic(
                    "Gamfication Securitiy",
                    null,
                    null,
                    null,
                    new TelemetryParameters()
                    {
                            { "Mode", mode.ToString() },
                            { "Access code", guid.Substring(0, Math.Max(0, guid.IndexOf("|"))) }
                    },
                    false);
            return AccessResult.Granted;
        }

        /// <summary>
        /// Accepts text with exactly one "|" that is not its first character. "abc|def" and "abc|"
        /// pass, while "|def", "abc" and "a|b|c" fail.
        /// </summary>
        private static bool IsOfficialGuid(string guid)
        {
            var prefixSeparatorIndex = guid.IndexOf("|");
            if (prefixSeparatorIndex <= 0)
                return false;

            // GUID only has two tokens separated by a single |
            return guid.IndexOf("|", prefixSeparatorIndex + "|".Length) == -1;
        }
    }
}
