/*
 * Keeps a name-keyed collection of text resources, each with translations per culture and a
 * translation behavior, and records an undo operation before each edit. The nested operation
 * classes take a snapshot of the old value when they are created, and Undo/Redo write it back
 * through the same public methods used for editing. A resource is created only when an edit would
 * make it differ from its default. It is dropped again once it is empty relative to the parent.
 * Edits report a change under ResourcesPropertyData except while undoing or redoing, and both the
 * XML and binary forms write resources sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Undo.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    /// <summary>
    /// A wrapper for all text resources in an application.
    /// </summary>
    public sealed partial class TextResources : AbstractObject
    {
        // The metadata of the resources list as a whole; updates of any resource are reported
        // under it. Built in the static constructor.
        public static readonly PropertyMetadata ResourcesPropertyData;
        /// <summary>
        /// Stays null until the first AddTextResource; Resources returns an empty sequence in the
        /// meantime, so lookups and saving work on an unloaded instance.
        /// </summary>
        private List<TextResource> resources;
        private sealed partial class ChangeResourceNameOperation : Operation
        {
            /// <summary>
            /// Holds the owning collection rather than the resource, because Undo and Redo find the
            /// resource by name each time they run.
            /// </summary>
            private readonly ValueHolder<TextResources> obj;
            private readonly ValueHolder<string> newName;
            private readonly ValueHolder<string> currentName;
            /// <summary>
            /// Both names are captured so Undo can rename the resource from newName back to oldName
            /// and Redo can rename it forward again.
            /// </summary>
            public static void Create(TextResources obj, string oldName, string newName)
            {
                CreateAndAdd(obj, () => new ChangeResourceNameOperation(obj, oldName, newName));
            }

            private ChangeResourceNameOperation(TextResources obj, string oldName, string newName)
            {
                this.obj = ValueHolderFactory<TextResources>.Create(obj);
                currentName = ValueHolderFactory<string>.Create(oldName);
                this.newName = ValueHolderFactory<string>.Create(newName);
            }

            public override void Undo()
            {
                // The first argument is the name to look up and the second is the name to assign,
                // so Undo finds the resource under its new name and restores the old one.
                SwapValue(newName.GetValue(), currentName.GetValue());
            }

            public override void Redo()
            {
                SwapValue(currentName.GetValue(), newName.GetValue());
            }

            private void SwapValue(string currentName, string newName)
            {
                obj.GetValue().GetTextResource(currentName).Name = newName;
            }

            public override string ToString()
            {
                return "ChangeResourceName " + obj?.ToString();
            }

            public override void Dispose()
            {
            }
        }

        private sealed partial class ChangeTranslationBehaviorOperation : Operation
        {
            private readonly ValueHolder<TextResources> obj;
            private readonly ValueHolder<TranslationBehavior> previousValue;
            internal string name;
            /// <summary>
            /// Called before the behavior is changed, so the constructor captures the value the
            /// resource has at that moment.
            /// </summary>
            public static void Create(TextResources obj, string name)
            {
                CreateAndAdd(obj, () => new ChangeTranslationBehaviorOperation(obj, name));
            }

            private ChangeTranslationBehaviorOperation(TextResources obj, string name)
            {
                this.obj = ValueHolderFactory<TextResources>.Create(obj);
                this.name = name;
                // If no resource exists yet, the snapshot is the default TranslationBehavior
                // value.
                previousValue = ValueHolderFactory<TranslationBehavior>.Create(GetTranslationBehavior(obj, name));
            }

            public override void Undo()
            {
                SwapValue();
            }

            public override void Redo()
            {
                SwapValue();
            }

            /// <summary>
            /// Undo and Redo share this toggle: it reads the current value, writes the stored one,
            /// then stores what it read. Example: the behavior went from A to B, so the stored
            /// value is A. Undo sets A and stores B, then Redo sets B and stores A.
            /// </summary>
            private void SwapValue()
            {
                TextResources newObj = obj.GetValue();
                TranslationBehavior translationBehavior = GetTranslationBehavior(newObj, name);
                var valueToSet = previousValue.GetValue();
                // Goes through CreateOrUpdateTranslationBehavior, so restoring a value may create
                // the resource or drop an empty one, just as a normal edit would.
                SetTranslationBehavior(newObj, name, valueToSet);
                previousValue.SetValue(translationBehavior);
            }

            private TranslationBehavior GetTranslationBehavior(TextResources obj, string name)
            {
                TextResource resource = obj.GetTextResource(name);
                if (resource != null)
                {
                    return resource.TranslationBehavior;
                }
                return default(TranslationBehavior);
            }

            private void SetTranslationBehavior(TextResources obj, string name, TranslationBehavior translationBehaviour)
            {
                obj.CreateOrUpdateTranslationBehavior(name, translationBehaviour);
            }

            public override string ToString()
            {
                return "ChangeTranslationBehavior " + obj?.ToString();
            }

            public override void Dispose()
            {
            }
        }

        private sealed partial class ChangeTranslationOperation : Operation
        {
            private readonly ValueHolder<TextResources> obj;
            private readonly ValueHolder<string> previousValue;
            internal string name;
            internal CultureInfo culture;
            public static void Create(TextResources obj, CultureInfo culture, string name)
            {
                CreateAndAdd(obj, () => new ChangeTranslationOperation(obj, culture, name));
            }

            private ChangeTranslationOperation(TextResources obj, CultureInfo culture, string name)
            {
                this.obj = ValueHolderFactory<TextResources>.Create(obj);
                this.culture = culture;
                this.name = name;
                // Captures the translation as it is before the edit, or null when the resource or
                // that culture's translation does not exist.
                previousValue = ValueHolderFactory<string>.Create(GetTranslation(obj, culture, name));
            }

            public override void Undo()
            {
                SwapValue();
            }

            public override void Redo()
            {
                SwapValue();
            }

            /// <summary>
            /// Uses the same read, write, store toggle as the behavior operation; writing null back
            /// through CreateOrUpdateTranslation can remove a resource that the edit had created.
            /// </summary>
            private void SwapValue()
            {
                TextResources newObj = obj.GetValue();
                string translation = GetTranslation(newObj, culture, name);
                var valueToSet = previousValue.GetValue();
                SetTranslation(newObj, culture, name, valueToSet);
                previousValue.SetValue(translation);
            }

            private string GetTranslation(TextResources obj, CultureInfo culture, string name)
            {
                // Compares cultures with Equals and uses the first match; a missing resource gives
                // null through the null-conditional.
                Translation translation = obj.GetTextResource(name)?.Translations.FirstOrDefault(t => t.Culture.Equals(culture));
                if (translation != null)
                {
                    return translation.Value;
                }
                return null;
            }

            private void SetTranslation(TextResources obj, CultureInfo culture, string name, string translation)
            {
                obj.CreateOrUpdateTranslation(culture, name, translation);
            }

            public override string ToString()
            {
                return "ChangeTranslation " + obj?.ToString();
            }

            public override void Dispose()
            {
            }
        }

        private sealed partial class RemoveTextResourceOperation : Operation
        {
            private readonly ValueHolder<TextResources> obj;
            private readonly string resourceName;
            /// <summary>
            /// A byte snapshot of the whole resource, which lets Undo rebuild it after it has been
            /// removed from the list.
            /// </summary>
            private ByteArrayValueHolder resourceData;
            public static void Create(TextResources obj, TextResource resource)
            {
                CreateAndAdd(obj, () => new RemoveTextResourceOperation(obj, resource));
            }

            private RemoveTextResourceOperation(TextResources obj, TextResource resource)
            {
                this.obj = ValueHolderFactory<TextResources>.Create(obj);

                resourceName = resource.Name;
                resourceData = new ByteArrayValueHolder(obj);

                // Serialization happens in the constructor, while the resource is still in the
                // list, because Create runs before the removal.
                UndoSerializer writer = new UndoSerializer(null, null);
                resource.Serialize(writer);
                resourceData.SetValue(writer.GetData());
            }

            public override void Undo()
            {
                TextResources obj = this.obj.GetValue();

                UndoDeserializer reader = new UndoDeserializer(null, null, resourceData.GetValue());
                // Undo builds a new TextResource from the snapshot and appends it, so its list
                // position can change; this is harmless because saving sorts by name.
                TextResource resource = new TextResource(obj, reader);

                obj.AddTextResource(resource);
            }

            public override void Redo()
            {
                TextResources obj = this.obj.GetValue();
                // Redo finds the resource again by name, since the instance Undo created differs
                // from the one that was originally removed.
                TextResource resource = obj.GetTextResource(resourceName);
                obj.RemoveTextResource(resource);
            }

            public override string ToString()
            {
                return "RemoveTextResource " + obj?.ToString() + " " + resourceName;
            }

            public override void Dispose()
            {
            }
        }

        static TextResources()
        {
            ResourcesPropertyData = new PropertyMetadata("Resources", null, false, "", false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
        }

        /// <summary>
        /// OnAfterInit runs under the write lock, and the finally block releases the lock even if
        /// initialization throws.
        /// </summary>
        public TextResources(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by the Kind factories for loading and merging; it skips OnAfterInit and the
        /// lock.
        /// </summary>
        private TextResources(ObjectKey key) : base(key)
        {
        }

        [ModelAPIConstructor]
        internal TextResources(AbstractObject parent, ObjectKey key) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The base part is read first and the resources second, which matches the order Serialize
        /// writes them in; changing either side breaks the other.
        /// </summary>
        public TextResources(IUndoDeserializer reader) : base(reader)
        {
            ExtraDeserialize(reader);
        }

        private void ExtraDeserialize(IUndoDeserializer reader)
        {
            int count;
            reader.Read(out count);
            // The post-decrement runs the loop exactly count times, so a count of zero adds
            // nothing. Each resource is appended through AddTextResource without recording an undo
            // operation.
            while (count-- > 0)
            {
                AddTextResource(new TextResource(this, reader));
            }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<TextResources>(GetParent(), this);
        }

        public IEnumerable<TextResource> Resources
        {
            //returns an empty list if the resource list was not loaded yet
            get { return resources ?? Enumerable.Empty<TextResource>(); }
        }

        public override bool SkipValidation
        {
            get { return true; }
        }

        public override bool IsUserVisible
        {
            get { return false; }
        }

        #region Serialization

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // The factory passes a null name and the default behavior, and CreateTextResource
            // already appends the new resource to the list, so no separate add follows.
            loader.LoadChildren<TextResource>(null, () => CreateTextResource(null, default(TranslationBehavior)));
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Order the resources by name so they always appear in the same order in the saved xml.
            // The original order does not matter because they are saved and loaded by name.
            IEnumerable<TextResource> orderedResources = Resources.OrderBy(res => res.Name);
            saver.SaveChildren<TextResource>(null, orderedResources);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // The resources are serialized in the alphabetical order of their names
            // This allows to compare output of different versions of the textresources quickly
            writer.Write(Resources.Count());
            // Writes the count first and then each resource in name order; the deserializing
            // constructor reads them back in that same order.
            Resources.OrderBy(res => res.Name).Apply(res => res.Serialize(writer));
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Returns true only when the value was cut to the parent's maximum length, even if the
        /// stored translation did not end up changing. A resource is created only for a non-empty
        /// value; with a null or empty value and no existing resource, nothing is recorded and
        /// false is returned.
        /// </summary>
        public bool CreateOrUpdateTranslation(CultureInfo culture, string resourceName, string value)
        {
            TextResource resource = GetTextResource(resourceName);

            if (resource == null && !StringUtils.IsEmpty(value))
            {
                TranslationBehavior defaultBehavior = GetParent().GetDefaultTranslationBehavior(resourceName);
                resource = CreateTextResource(resourceName, defaultBehavior);
            }

            if (resource == null)
            {
                return false;
            }

            // The undo operation is created after the resource may have been created but before
            // the value changes, so its snapshot is the old translation.
            ChangeTranslationOperation.Create(this, culture, resourceName);

            // A maximum of zero or less means no limit. Example: with a maximum of 10, a
            // 15-character value keeps its first 10 characters and the method returns true.
            int maxLength = GetParent().TextResourcesMaxLength;
            bool translationTruncated = value != null && maxLength > 0 && value.Length > maxLength;
            if (translationTruncated)
            {
                value = value.Substring(0, maxLength);
            }

            if (resource.CreateOrUpdateTranslation(culture, value))
            {
                // An empty resource is taken straight out of the list instead of going through
                // RemoveTextResource, so no removal snapshot is recorded; undoing the translation
                // change recreates the resource.
                if (resource.IsEmpty(GetParent()))
                {
                    resources.Remove(resource);
                }

                OnResourceUpdate();
            }
            
            return translationTruncated;
        }

        /// <summary>
        /// A missing resource is created only when the requested behavior differs from the parent's
        /// default.
        /// </summary>
        public void CreateOrUpdateTranslationBehavior(string resourceName, TranslationBehavior translationBehavior)
        {
            TextResource resource = GetTextResource(resourceName);

            if (resource == null)
            {
                TranslationBehavior defaultBehavior = GetParent().GetDefaultTranslationBehavior(resourceName);
                // Only create a customized resource if the value is different from the default
                if (translationBehavior != defaultBehavior)
                {
                    // The resource is created with the default behavior, not the requested one, so
                    // the operation recorded below captures the default as the previous value and
                    // the change below still counts as a real change.
                    resource = CreateTextResource(resourceName, defaultBehavior);
                }
            }

            if (resource == null)
            {
                return;
            }

            ChangeTranslationBehaviorOperation.Create(this, resourceName);

            // Equal values skip both the assignment and the update notification, but the undo
            // operation has already been recorded.
            if (resource.TranslationBehavior != translationBehavior)
            {
                resource.TranslationBehavior = translationBehavior;

                if (resource.IsEmpty(GetParent()))
                {
                    resources.Remove(resource);
                }

                OnResourceUpdate();
            }
        }

        /// <summary>
        /// Records the rename before applying it. No check is made that newName is unused; a
        /// duplicate name is hidden behind the earlier resource, because lookups return the first
        /// match.
        /// </summary>
        public void ChangeTextResourceName(TextResource resource, string newName)
        {
            ChangeResourceNameOperation.Create(this, resource.Name, newName);
            resource.Name = newName;
        }

        public TextResource GetTextResource(string resourceName)
        {
            // A linear scan by exact name; it returns null when there is no match or when the list
            // has not been created.
            return Resources.FirstOrDefault(r => r.Name == resourceName);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Appends without an undo record or update notification; callers that need those create
        /// the operation themselves.
        /// </summary>
        private TextResource CreateTextResource(string resourceName, TranslationBehavior defaultBehavior)
        {
            var resource = new TextResource(this, resourceName);
            resource.TranslationBehavior = defaultBehavior;
            AddTextResource(resource);
            return resource;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates the list on first use and does not check for duplicate names.
        /// </summary>
        internal void AddTextResource(TextResource resource)
        {
            if (resources == null)
            {
                resources = new List<TextResource>();
            }
            resources.Add(resource);
        }

        internal void RemoveTextResource(TextResource resource)
        {
            // The snapshot is taken before the resource leaves the list so Undo can rebuild it.
            RemoveTextResourceOperation.Create(this, resource);

            resources.MustBeSet();
            resources.Remove(resource);
            
            OnResourceUpdate();
        }

        internal void ClearResources(Func<TextResource, bool> isResourceToDelete = null)
        {
            if (resources == null)
            {
                return;
            }
            Func<TextResource, bool> isToDelete = isResourceToDelete ?? (textResource => true);
            // Iterates over an array copy because each removal changes the list. Each removal
            // records its own operation and raises its own notification, and a null predicate
            // removes every resource.
            resources.ToArray().Where(isToDelete).Apply(resource=>RemoveTextResource(resource));
        }

        private void OnResourceUpdate()
        {
            // Notifications are skipped while undo or redo replays operations.
            if (!UndoManager.InsideUndoOrRedo)
            {
                OnPropertyUpdate(ResourcesPropertyData);
            }
        }
        #endregion

        #region Overrides

        #region Scope

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new TextResourcesScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new TextResourcesScopeCache(this);
        }

        private sealed class TextResourcesScopeEntry : AbstractObjectScopeEntry
        {
            private TextResources Owner
            {
                get { return (TextResources)OwnerObject; }
            }

            public TextResourcesScopeEntry(ScopeEntry parent, AbstractObject context, ServiceStudio.Model.TextResources owner)
                : base(parent, context, owner)
            {
            }
        }

        private class TextResourcesScopeCache : AbstractObjectScopeCache
        {
            private TextResources Owner
            {
                get { return (TextResources)owner; }
            }

            public TextResourcesScopeCache(ServiceStudio.Model.TextResources owner) : base(owner) { }

            /// <summary>
            /// Adds only the entries the base cache provides.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Kind class

        /// <summary>
        /// Describes the collection's type: it can be placed under parents whose kind stores text
        /// resources, and it declares no properties or child collections, because resources are
        /// written by the serialization overrides above.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>
        {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return parentKind.StoresTextResources;
            }

            public override string TagName
            {
                get { return "TextResources"; }
            }

            public override string DisplayName
            {
                get { return "TextResources"; }
            }

            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Both the loader and merge factories use the key-only constructor, so OnAfterInit is
            /// not run on these paths.
            /// </summary>
            protected sealed override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new TextResources(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new TextResources(key);
            }

            public override bool StoresTextResources
            {
                // False, so a TextResources collection cannot be placed inside another one under
                // IsAllowedInKind.
                get { return false; }
            }

            public override bool GenerateScriptingMetadata { get { return false; } }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.ModuleInformation; } }

            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get { return Enumerable.Empty<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>(); }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }

        #endregion

        #endregion
    }
}
