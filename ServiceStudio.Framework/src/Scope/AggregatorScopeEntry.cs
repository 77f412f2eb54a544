/*
 * Defines an abstract scope entry that groups other scope entries under a name fixed at
 * construction. Its children come from an optional delegate and are placed ahead of whatever the
 * base class returns. Static factory methods return delegates that build the concrete aggregator
 * subclasses once a parent and a context are supplied. The children generation is not stored on
 * the instance: it is looked up in OwnerESpace by the entry's name.
 */
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Scope
{
    public abstract class AggregatorScopeEntry : ScopeEntry
    {
        /// <summary>
        /// Returns a factory rather than an instance, so the entry is built only when the caller
        /// supplies the parent and context; the factories at the end of the class follow the same
        /// shape.
        /// </summary>
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> ClientVariables() { return delegate(ScopeEntry parent, AbstractObject context) { return new ClientVariablesAggregatorScopeEntry(parent, context); }; }

        #region Properties

        private readonly string name;
        /// <summary>
        /// Sealed, so subclasses cannot change the name; it always returns the value given to the
        /// constructor.
        /// </summary>
        public sealed override string Name { get { return name; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Optional; it is called with this aggregator as its argument each time children are
        /// requested, so its results are not cached here.
        /// </summary>
        private readonly Func<ScopeEntry, IEnumerable<ScopeEntry>> children;
        public AggregatorScopeEntry(ScopeEntry parent, AbstractObject context, string name, Func<ScopeEntry, IEnumerable<ScopeEntry>> children) : base(parent, context)
        {
            this.name = name;
            this.children = children;
        }
        /// <summary>
        /// With a null delegate only the base children are returned; otherwise the delegate's
        /// entries come first, followed by the base children, with no duplicate removal.
        /// </summary>
        protected override IEnumerable<ScopeEntry> GetChildren() { return children == null ? base.GetChildren() : children(this).Concat(base.GetChildren()); }

        #endregion

        #region Scope Node

        public override bool IsAggregatorScopeEntry { get { return true; } }

        #endregion

        #region Generation Encoding

        /// <summary>
        /// Keyed by Name, so two aggregators with the same name in the same OwnerESpace report the
        /// same children generation.
        /// </summary>
        public override long ChildrenGeneration { get { return OwnerESpace.GetAggregatorScopeEntryChildrenGeneration(Name); } }

        #endregion


        /// <summary>
        /// Each of these factories creates a fresh entry on every call of the returned delegate;
        /// nothing is shared between the entries it builds.
        /// </summary>
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> Entities() { return delegate(ScopeEntry parent, AbstractObject context) { return new EntitiesAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> Images() { return delegate(ScopeEntry parent, AbstractObject context) { return new ImagesAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> MetaEntities() { return delegate(ScopeEntry parent, AbstractObject context) { return new MetaEntitiesAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> Resources() { return delegate(ScopeEntry parent, AbstractObject context) { return new ResourcesAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> Roles() { return delegate(ScopeEntry parent, AbstractObject context) { return new RolesAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> Scripts() { return delegate(ScopeEntry parent, AbstractObject context) { return new ScriptsAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> SessionVariables() { return delegate(ScopeEntry parent, AbstractObject context) { return new SessionVariablesAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> SiteProperties() { return delegate(ScopeEntry parent, AbstractObject context) { return new SitePropertiesAggregatorScopeEntry(parent, context); };    }
        public static Func<ScopeEntry, AbstractObject, ScopeEntry> Timers() { return delegate(ScopeEntry parent, AbstractObject context) { return new TimersAggregatorScopeEntry(parent, context); };    }
    }
}
