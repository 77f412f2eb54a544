/*
 * Describes the query-parameter object kind that belongs only to advanced queries, and how
 * instances of it are created, scoped and listed. The nested Kind class supplies its fixed
 * metadata: tag, display and doc names, help id and software unit class. It also creates instances
 * from a key on load and on merge, and accepts only an advanced-query parent. The kind lists its
 * editable properties and reports no runtime properties. Two scope classes add nothing over their
 * base classes except typed access to the owner. The outer class holds the expand-inline flag and
 * lists the collections it reports as non-empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.Model.Concurrency;
using ServiceStudio.Common;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CrashAPI;
using ServiceStudio.ProcessWatcher;


using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Internal.Db;
using BridaNia.Model.Processes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;


namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class AdvancedQueryParameter : AbstractQueryParameter
        {
        /// <summary>
        /// The mark that starts a parameter's name in the SQL text, as in @CustomerId.
        /// </summary>
        public const string Prefix = "@";

        public sealed partial class Kind : AbstractQueryParameterKind<Kind>
        {
            #region Kind Enumerations

            /// <summary>
            /// The metadata collection inherited from AbstractQueryParameter is the only child
            /// collection this kind yields.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractQueryParameter.MetadataCollectionMetadata;
                }
            }

            #endregion
        }

		#region Constructors

		public sealed partial class Kind : AbstractQueryParameterKind<Variables.AdvancedQueryParameter.Kind>
		{
			/// <summary>
			/// Fixed tag for this kind; it spells out the nested class path
			/// Variables.AdvancedQueryParameter rather than just the class name.
			/// </summary>
			public override string TagName 
			{
				get	{ return "Variables.AdvancedQueryParameter"; }
			}

			public override string DisplayName
		    {
		    	get
		    	{
		    		return "Query Parameter";
		    	}
		    }
			/// <summary>
			/// Load and merge (below) build the object the same way, from the key alone, so both
			/// paths start from an identically constructed AdvancedQueryParameter.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
			{
				return new Variables.AdvancedQueryParameter(key);
			}

			

			protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
			{
				return new Variables.AdvancedQueryParameter(key);
			}

			/// <summary>
			/// Both checks must pass: the base rules, and the parent kind must equal the
			/// AdvancedQuery kind singleton, so a parent that satisfies the base rules but is any
			/// other query kind is still refused.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
                return BaseIsAllowedInKind(parentKind) && parentKind == ServiceStudio.Model.Nodes.AbstractQueryKind<Nodes.AdvancedQuery.Kind>.Instance;
			}

            public override int HelpId
			{
				get { return 9007; }
			}

			public override string DocName 
			{ 
				get { return "InputParameter"; } 
			}
			
            /// <summary>
            /// This kind always answers true here, whatever the instance.
            /// </summary>
            public override bool CountReferers
			{
				get { return true; }
			}

			// SoftwareUnitClass
			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
			{
			  // Maps every parameter of this kind to the synthetic advanced-query input unit
			  // class.
			  get { return BridaNia.Model.Implementation.SoftwareUnitClass.SyntheticAdvancedQueryInput; }
			}

		    #region Properties

		    /// <summary>
		    /// The yield order is the order consumers receive the properties in.
		    /// </summary>
		    public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor,PropertyMetadata>> Properties
		    {
			    get
			    {
				    // Name comes from AbstractVariable, and the next eight come from
				    // AbstractQueryParameter with their shared metadata.
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor, ServiceStudio.Model.AbstractVariable.NamePropertyMetadataDefault);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.DescriptionPropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.DescriptionPropertyMetadata);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.TypePropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.TypePropertyMetadata);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.TestValuePropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.TestValuePropertyMetadata);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.CreatedByPropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.CreatedByPropertyMetadata);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.LastModifiedByPropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.LastModifiedByPropertyMetadata);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.LastModifiedDatePropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.LastModifiedDatePropertyMetadata);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.LastMergedByPropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.LastMergedByPropertyMetadata);
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)ServiceStudio.Model.Variables.AbstractQueryParameter.LastMergedDatePropertyDescriptor, ServiceStudio.Model.Variables.AbstractQueryParameter.LastMergedDatePropertyMetadata);
				    // ExpandInline is the only property here declared on AdvancedQueryParameter
				    // itself, and it comes last.
				    yield return BridaNia.RuntimeCommon.Pair.Create( (PropertyDescriptor)AdvancedQueryParameter.ExpandInlinePropertyDescriptor, AdvancedQueryParameter.ExpandInlinePropertyMetadata);
			    }
		    }

		    #endregion

		    // RuntimeProperties
		    #region RuntimeProperties

            public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Returns an empty sequence instead of null, so callers can enumerate without
                    // a null check.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

		    #endregion
		    // RuntimeProperties

		#region Children

		#endregion
		}
		#region ScopeSensitiveElement
			/// <summary>
			/// Scope cache for this parameter type. The constructor takes only an
			/// AdvancedQueryParameter and hands it to the base, which is the basis for the cast in
			/// Owner.
			/// </summary>
			private class AdvancedQueryParameterScopeCache : ServiceStudio.Model.Variables.AbstractQueryParameter.AbstractQueryParameterScopeCache
			{
									
				private AdvancedQueryParameter Owner
				{
					get
					{
						return (AdvancedQueryParameter)owner;
					}
				}

				public AdvancedQueryParameterScopeCache(AdvancedQueryParameter owner): base(owner)
				{
				}

				/// <summary>
				/// Adds no entries of its own, so the cache holds exactly what the base cache adds.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			/// <summary>
			/// Scope entry that keeps the parent entry and context exactly as the base receives
			/// them. Its Owner property casts OwnerObject, which the constructor supplies as an
			/// AdvancedQueryParameter.
			/// </summary>
			private class AdvancedQueryParameterScopeEntry : ServiceStudio.Model.Variables.AbstractQueryParameter.AbstractQueryParameterScopeEntry
			{
				private AdvancedQueryParameter Owner
				{
					get
					{
						return (AdvancedQueryParameter)OwnerObject;
					}
				}

				public AdvancedQueryParameterScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AdvancedQueryParameter owner) : base(parent, context, owner)
				{
				}
			}
            #endregion ScopeSensitiveElement
		#endregion
                
		#region Fields

		/// <summary>
		/// Plain bool flag named for expand-inline; like any C# bool field, it is false until
		/// assigned.
		/// </summary>
		private bool _expandInline;

		#endregion Fields

        #region Properties
        
  #endregion Properties

        #region Metadata

        /// <summary>
        /// Lazy iterator: the three collections are produced in this order only as the caller
        /// enumerates. Text resources come first, then the metadata and test-value collections
        /// inherited from AbstractQueryParameter.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<CollectionMetadata> GetNonEmptyCollections()
        {
            yield return AbstractObject.TextResourcesCollectionMetadata;
            yield return ServiceStudio.Model.Variables.AbstractQueryParameter.MetadataCollectionMetadata;
            yield return ServiceStudio.Model.Variables.AbstractQueryParameter.TestValueCollectionMetadata;
        }

		#endregion
	    }
    }
}
