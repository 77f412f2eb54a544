/*
 * ScopeEntry is a node in a tree of named entries, each seen from a context object. Children are
 * built on demand by GetChildren, filtered, re-parented and cached until ChildrenGeneration
 * changes; the cache is filled under the eSpace's exclusive iteration lock. Lookup walks a dotted
 * name segment by segment through Get and rewrites parent links, so FullName and FullDisplayName
 * follow the path just taken. CreateMissingSuggestionDependencies collects dependencies up the
 * parent chain, can ask the user to confirm, then creates them starting from the root.
 * ScopeEntryComparer sorts entries that have owner objects first, and sorts the rest by natural
 * name order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using BridaNia.Communication;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Concurrency;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Scope
{
    // Basic ScopeEntry class, responsible for representing an element of the Scope in the Service Studio UI
    public abstract partial class ScopeEntry : ICommandTarget, IDraggableObject, IComparable<ScopeEntry>, IObjectWithProxyForTelemetry
    {
        /// <summary>
        /// Not readonly: Children and Lookup both overwrite it. An entry reached by another path
        /// takes the parent from whichever path last reached it.
        /// </summary>
        protected ScopeEntry parent;
        // The object in whose context this entry is seen.
        protected readonly AbstractObject context;
        // The eSpace of the context object, taken once when the entry is made.
        public ESpace OwnerESpace { get; }

        public abstract string Name { get; }

        /// <summary>
        /// Holds the children built for the ChildrenGeneration value stored next to it. The null
        /// check in Children makes the first access build the array even when the generation is
        /// still 0.
        /// </summary>
        private ScopeEntry[] cachedChildren;
        private long cachedChildrenGeneration;

        public virtual long Generation => OwnerESpace.GlobalGeneration;
        /// <summary>
        /// Entries with no owner object report generation 0, unless overridden. Once built, their
        /// cache is never invalidated.
        /// </summary>
        public virtual long ChildrenGeneration => OwnerObject?.ScopeEntryChildrenGeneration ?? 0;

        public ScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            this.parent = parent;
            // A null context fails here. OwnerESpace is read from it once, so later changes to the
            // context's eSpace are not seen.
            this.context = context.AndCheckNotNull();
            OwnerESpace = context.OwnerESpace;
        }

        public ScopeEntry Parent
        {
            get { return parent; }
        }

        private static string PrefixWithDotIfNeeded(string value)
        {
            // A name such as "[1]" is appended directly, giving "List[1]". A name "Name" becomes
            // ".Name", giving "Rec.Name".
            return value.StartsWith("[") ? value : "." + value;
        }

        public string FullName
        {
            get
            {
                // A parent with an empty FullName, such as an unnamed root, adds no prefix, so the
                // result is just Name.
                return parent != null && !parent.FullName.IsEmpty() ? parent.FullName + PrefixWithDotIfNeeded(Name) : Name;
            }
        }

        public string DisplayName
        {
            get
            {
                // Function entries show their signature instead of their bare name.
                return FunctionScopeEntry != null ? FunctionScopeEntry.Signature : Name;
            }
        }

        public string FullDisplayName
        {
            get
            {
                return parent != null && !parent.FullDisplayName.IsEmpty() ? parent.FullDisplayName + PrefixWithDotIfNeeded(DisplayName) : DisplayName;
            }
        }

        public override string ToString() => FullDisplayName;

        public virtual Icon Icon
        {
            get { return Icon.Empty; }
        }

        public virtual bool IsAggregatorScopeEntry
        {
            get { return false; }
        }

        public virtual string? ScopeTreeFolder => null;

        public virtual bool IsReadOnly
        {
            get { return true; }
        }

        public virtual bool IsHidden
        {
            get { return false; }
        }

        public virtual bool IsConstant
        {
            get { return false; }
        }

        public virtual AbstractType Type { get { return null; } }

        public virtual AbstractObject OwnerObject { get { return null; } }

        /// <summary>
        /// Children drops entries that return true here, so they never reach lookups or the cache.
        /// </summary>
        public virtual bool ExcludeFromScope()
        {
            return false;
        }

        protected virtual ScopeEntry Get(string name, ScopeLookupKind lookupOptions)
        {
            // Function entries match any lookup kind except NotFunction, and non-function entries
            // match only NotFunction. Names are compared ignoring case, and the first match wins.
            return Children.Where(entry => (entry.IsFunction) ? lookupOptions != ScopeLookupKind.NotFunction : lookupOptions == ScopeLookupKind.NotFunction).FirstOrDefault(entry => name.EqualsIgnoreCase(entry.Name));
        }

        protected virtual IEnumerable<ScopeEntry> GetChildren()
        {
            AbstractType type = Type;
            // The cast to object makes this a reference comparison. When the type is a different
            // object from the owner, the entry's members come from a fresh entry for that type,
            // with this entry as parent and the same context.
            if (type != null && (object)type != (object)OwnerObject)
            {
                return type.AsScopeEntry(this, context).GetChildren();
            }
            return Enumerable.Empty<ScopeEntry>();
        }

        public virtual IEnumerable<ScopeEntry> Children
        {
            get
            {
                long gen = ChildrenGeneration;
                ScopeEntry[] ret = cachedChildren;
                // Fast path without the lock. The generation and the cache are read into locals,
                // so a concurrent rebuild cannot mix values from two builds.
                if (cachedChildrenGeneration == gen && ret != null) return ret;

                // This lock is required because we are going to run this logic in background.
                // Running this logic in background is required because of performance issues.
                OwnerESpace.ScopeModelCollectionIterationLock.EnterExclusiveOperation();

                try
                {
                    // The generation is read again under the lock, because it may have changed, or
                    // another thread may have filled the cache, since the unlocked check.
                    gen = ChildrenGeneration;
                    if (cachedChildrenGeneration != gen) cachedChildren = null;

                    if (cachedChildren == null)
                    {
                        IEnumerable<ScopeEntry> generated = this.GetChildren();
                        if (generated == null) generated = Enumerable.Empty<ScopeEntry>();
                        // The generation is stored before the children are enumerated. A bump
                        // during GetChildren therefore makes the next access rebuild.
                        cachedChildrenGeneration = gen;
                        ScopeEntry[] children = generated.Where(c => !c.ExcludeFromScope()).ToArray();
                        // Every cached child gets this entry as parent, whichever entry built it,
                        // for example the type entry used in GetChildren.
                        children.Apply(child => child.parent = this);
                        cachedChildren = children;
                    }
                    ret = cachedChildren;
                }
                finally
                {
                    OwnerESpace.ScopeModelCollectionIterationLock.ExitExclusiveOperation();
                }

                return ret;
            }
        }

        public static bool operator ==(ScopeEntry obj1, ScopeEntry obj2)
        {
            // object.Equals handles nulls and reference identity, then calls the virtual Equals.
            return object.Equals(obj1, obj2);
        }

        public static bool operator !=(ScopeEntry obj1, ScopeEntry obj2)
        {
            return !object.Equals(obj1, obj2);
        }

        public override bool Equals(object obj)
        {
            // obj is typed as object, so this compares references and does not call the overloaded
            // operator.
            if (this == obj)
            {
                return true;
            }

            ScopeEntry other = obj as ScopeEntry;
            if (other == null)
            {
                return false;
            }

            if (IsFunction != other.IsFunction)
            {
                return false;
            }

            // Entries without owner objects are identified by Name, case-sensitively, unlike Get.
            // Entries with owners are identified by the owner. In both cases the parents must also
            // be equal, recursively.
            if (OwnerObject == null && other.OwnerObject == null)
            {
                if (Name != other.Name)
                {
                    return false;
                }
            }
            else
            {
                if (!object.Equals(OwnerObject, other.OwnerObject))
                {
                    return false;
                }
            }

            return object.Equals(parent, other.parent);
        }

        public override int GetHashCode()
        {
            // The parent is left out of the hash. Equal entries still hash alike, because they
            // share IsFunction and either owner or Name.
            return (((OwnerObject == null) ? Name.GetHashCode() : OwnerObject.GetHashCode()) ^ IsFunction.GetHashCode());
        }

        private ScopeEntry GetFunctionScopeEntry(ScopeEntry symbol, string name)
        {
            // A server function is preferred, and a client function is tried only when none is
            // found.
            ScopeEntry ret = symbol.Get(name, ScopeLookupKind.ServerFunction);
            return ret ?? symbol.Get(name, ScopeLookupKind.ClientFunction);
        }

        // Lookup by name, assigns correct parent
        // Pre-condition: scope entry is valid
        public ScopeEntry Lookup(string fullName, bool isFunction)
        {
            ScopeEntry current = this;
            // For "Rec.Name", "Rec" is resolved on this entry and "Name" on Rec. Any missing
            // segment returns null. The result is also null when it equals this entry.
            foreach (string name in fullName.Split('.'))
            {
                ScopeEntry next = isFunction ? GetFunctionScopeEntry(current, name)
                    : current.Get(name, ScopeLookupKind.NotFunction);

                if (next == null)
                    return null;

                // Re-parenting makes the result's FullName reflect the lookup path.
                next.parent = current;
                current = next;
            }

            return (current != this) ? current : null;
        }

        // Lookup by name, assigns correct parent
        // Pre-condition: scope entry is valid
        public ScopeEntry Lookup(string fullName, ScopeLookupKind lookupOptions)
        {
            ScopeEntry current = this;
            foreach (string name in fullName.Split('.'))
            {
                ScopeEntry next = current.Get(name, lookupOptions);

                if (next == null)
                    return null;

                // Same walk as above, but every segment uses the given lookup kind.
                next.parent = current;
                current = next;
            }

            return (current != this) ? current : null;
        }

        internal ScopeEntry Lookup(IReferedInScope obj)
            => Children.FirstOrDefault(c => c.OwnerObject == obj);

        public virtual IFunctionScopeEntry FunctionScopeEntry
        {
            get { return null; }
        }

        public bool IsFunction
        {
            get { return FunctionScopeEntry != null; }
        }

        public virtual void Dump(IndentedWriter writer, bool deep)
        {
            writer.WriteLine(Type);
        }

        public AbstractObject Context
        {
            get { return context; }
        }

        public int CompareTo(ScopeEntry other) => ScopeEntryComparer.Instance.Compare(this, other);
        public virtual int HelpId => OwnerObject?.GetHelpId() ?? 0;

        public bool IsChildOf(ScopeEntry entry)
        {
            // The search goes up the whole ancestor chain, not only the direct parent. Parents are
            // compared with Equals, and a null entry fails the check.
            return parent == entry.AndCheckNotNull() || (parent != null && parent.IsChildOf(entry));
        }

        public string? GetScopeTreeFolderForContext()
        {
            return BelongsInPreparationFolder() ? "Preparation" : ScopeTreeFolder;
        }

        protected bool BelongsInPreparationFolder() {
            // Only entries that would show in "Locals" are moved. They go to "Preparation" when
            // their owner is inside a preparation flow and the context shows that folder.
            return (OwnerObject != null) && (Context != null) && (ScopeTreeFolder == "Locals")
                        && (OwnerObject.IsInside<IPreparationFlow>()) && (ScopeUtils.IsPreparationFolderVisible(Context));
        }

        ESpace ICommandTarget.OwnerESpace
        {
            // Read from the context on each call. It matches the OwnerESpace property captured at
            // construction.
            get { return context.OwnerESpace; }
        }

        protected virtual IEnumerable<Pair<string, AbstractObjectKind>> MissingSuggestionDependencies
            => Enumerable.Empty<Pair<string, AbstractObjectKind>>();

        protected virtual void CreateMissingSuggestionDependencies()
        { }

        public bool CreateMissingSuggestionDependencies(IPresenter targetPresenter)
            => CreateMissingSuggestionDependencies(targetPresenter, true);

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        public bool CreateMissingSuggestionDependencies(IPresenter targetPresenter, bool skipConfirm)
        {
            List<Pair<string, AbstractObjectKind>> dependencies = new List<Pair<string, AbstractObjectKind>>();
            List<ScopeEntry> parents = new List<ScopeEntry>();
            // Walks from this entry up to the root, collecting each level's dependencies and the
            // entries themselves.
            ScopeEntry it = this;
            while (it != null)
            {
                dependencies.AddRange(it.MissingSuggestionDependencies);
                parents.Add(it);
                it = it.parent;
            }

            if (dependencies.IsEmpty()) return true;
            // Reversed so the root's dependencies come first in the message.
            dependencies.Reverse();

            var paramStr = dependencies
                .Select(p => "'{0}' {1}".F(p.First, p.Second.DisplayName))
                .StrCat("\n");

            var messageId = dependencies.IsSingle()
                ? ModelMessageId.IndexerSuggestionNewObjectNeeded
                : ModelMessageId.IndexerSuggestionNewObjectsNeeded;

            // With skipConfirm set, the dialog is skipped and Yes is assumed. A result other than
            // Cancel or Yes still returns true, but creates nothing.
            var confirmation = skipConfirm ? ShowMessageResult.Yes
                : Runtime.Instance.ShowMessage(targetPresenter.Aggregator, messageId, paramStr);

            if (confirmation == ShowMessageResult.Cancel) return false;
            if (confirmation == ShowMessageResult.Yes)
            {
                // Dependencies are created from the root down to this entry.
                parents.Reverse();
                foreach (ScopeEntry parent in parents)
                    parent.CreateMissingSuggestionDependencies();
            }

            return true;
        }

        public AbstractObject? GetProxyObjectForTelemetry()
            => parent?.OwnerObject;
    }

    [UsedImplicitly]
    public sealed class ScopeEntryComparer : IComparer<ScopeEntry>
    {
        [UsedImplicitly]
        private ScopeEntryComparer()
        {
        }

        public int Compare(ScopeEntry left, ScopeEntry right)
        {
            // Function entries are sorted as if they had no owner object.
            AbstractObject leftObj = left.IsFunction ? null : left.OwnerObject;
            AbstractObject rightObj = right.IsFunction ? null : right.OwnerObject;
            if (leftObj == null)
            {
                // An entry without an object sorts after one with an object. For example, left
                // without and right with returns 1.
                return (rightObj == null) ? NaturalStringComparer.Instance.Compare(left.Name, right.Name) : 1;
            }

            if (rightObj == null)
            {
                return -1;
            }

            // LPMA expressions are always cluttered and the user is interested in inspecting variables sorted by definition order.
            var isLeftLambdaExpResult = leftObj is AbstractAttribute && left.Context.IsLambdaExpression();
            var isRightLambdaExpResult = rightObj is AbstractAttribute && right.Context.IsLambdaExpression();
            if (isLeftLambdaExpResult != isRightLambdaExpResult)
            {
                return isLeftLambdaExpResult ? -1 : 1;

            }

            // When both sides are lambda attributes, or neither is, the owner objects' own order
            // decides.
            return AbstractObjectComparer.Default.Compare(leftObj, rightObj);
        }

        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        public static readonly ScopeEntryComparer Instance = new ScopeEntryComparer();
    }
}
