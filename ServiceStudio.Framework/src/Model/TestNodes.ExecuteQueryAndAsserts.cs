/*
 * Models the query-execution node and the assert nodes of a test flow. For the query node, the
 * visible name and the pair CustomName/CustomNameIsSuffix are kept in step in both directions. The
 * name is rebuilt as the query's base name plus the custom suffix, and a name set directly is
 * split back into that pair. Three reentrancy flags stop the two directions from calling each
 * other in a loop while SetName triggers further refreshes. InnerRefreshState reacts to whichever
 * properties changed, RefreshState keeps Type in line with the query, and the assert part supplies
 * kind metadata, factories and scope classes.
 */
using ServiceStudio.Scope;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ServiceStudio.Model
{
	public static partial class TestNodes
	{
		[HasScope]
		public sealed partial class ExecuteQuery : AbstractNode, IReferedInScope
		{
			/// <summary>
			/// Set while CustomName and CustomNameIsSuffix are being derived from the name, so
			/// RefreshName and the load-time calculation do not rebuild the name from a
			/// half-written pair.
			/// </summary>
			private bool settingName;
			private bool refreshingName; // set while the name is being refreshed
			private bool settingNameCacheProperties; // set while the name-dependent cached properties are refreshed
			/// <summary>
			/// Static, so these descriptor lists are built once and shared by every ExecuteQuery
			/// instance.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ExecuteQueryScopeCache(this); }

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new ExecuteQueryScopeEntry(parent, context, this);
			}

			internal override void OnAfterLoad()
			{
				base.OnAfterLoad();
				// Writes the backing field directly instead of calling SetName, so the loaded name
				// is rebuilt from the stored CustomName pair without going through the
				// name-setting path.
				_name = CalculateName();
			}

			internal void RefreshName() { RefreshName(CustomName, CustomNameIsSuffix); }

			/// <summary>
			/// Rebuilds the name from the given pair. It does nothing while either flag is set,
			/// which breaks the cycle where SetName leads to RefreshNameCacheProperties, which
			/// writes CustomName, which leads back here. The finally clears the flag even if
			/// SetName throws.
			/// </summary>
			private void RefreshName(string customName, bool customNameIsSuffix)
			{
				if (!settingName && !refreshingName)
				{
					refreshingName = true;
					try
					{
						if (customNameIsSuffix)
							SetName(GetNamePrefix() + customName);
						else
							SetName(customName);
					}
					finally
					{
						refreshingName = false;
					}
				}
			}
            

			/// <summary>
			/// Same rule as RefreshName but returns the value without setting it. Example: prefix
			/// "GetOrders", CustomName "2", suffix true gives "GetOrders2"; with no query the
			/// prefix is null, and concatenating null gives just "2".
			/// </summary>
			private string CalculateName()
			{
				if (!CustomNameIsSuffix)
					return CustomName;
				else
					return GetNamePrefix() + CustomName;
			}

			/// <summary>
			/// Returns false without touching the name when a guard flag is set, the module is not
			/// loading, or the feature flag is off. Otherwise it writes the field directly and
			/// reports whether a non-null name came out.
			/// </summary>
			private bool TryCalculateNameWhileLoading()
			{
				if (!settingName && !refreshingName && this.OwnerESpace.IsLoading && FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
				{
					_name = CalculateName();
					return _name != null;
				}
				else
					return false;
			}

			/// <summary>
			/// Inverse of RefreshName: splits the current name back into CustomName and
			/// CustomNameIsSuffix. settingName is raised for the whole body so the property writes
			/// below do not trigger RefreshName and overwrite the name being split.
			/// </summary>
			private void RefreshNameCacheProperties()
			{
				if (!settingName && !settingNameCacheProperties)
				{
					settingName = true;
					try
					{
						string namePrefix = this.GetNamePrefix();
						// Example: prefix "GetOrders" and name "GetOrders2" give suffix mode with
						// CustomName "2". A name that does not start with the prefix, or an empty
						// prefix or name, is kept whole as the custom name.
						if (!StringUtils.IsEmpty(namePrefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(namePrefix))
						{
							CustomNameIsSuffix = true;
							CustomName = _name.Substring(namePrefix.Length);
						}
						else
						{
							CustomNameIsSuffix = false;
							CustomName = _name;
							// A default-looking name with a query present is replaced by the
							// query's base name. settingName is still true here, so this SetName
							// cannot re-enter this method.
							if (this.Query != null && !StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName))
								SetName(ModelExtensions.GetBaseNameForCalculatedName(Query, this));
						}
					}
					finally
					{
						settingName = false;
					}
				}
			}

			string IObjectWithCalculatedName.NamePrefix { get { return this.GetNamePrefix(); } }

			private string GetNamePrefix() { return GetNamePrefix(Query, null, AbstractObjectKind); }

			/// <summary>
			/// Returns null when there is no provider, and returns an empty base name unchanged.
			/// Otherwise the base name is fitted to the kind's naming rules and length limit, then
			/// trimmed.
			/// </summary>
			private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
			{
                var baseName = nameProvider != null ? nameProvider.GetBaseNameForCalculatedName(kind) : null;
			    if (!StringUtils.IsEmpty(baseName))
			        baseName = baseName.FixName(kind.HasExtendedName, kind.NameLimit).Trim();
                return baseName;
		    }

			internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
			{
				base.OnReferedObjectNameChangeWhenLoaded(referedObject);
				// A rename of the referenced query changes the prefix, so a suffix-mode name must
				// be rebuilt.
				if (referedObject == this.Query)
                    RefreshName();
    		}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				// Imported objects get their name rebuilt, so the prefix matches the query they
				// now refer to.
				if (reason == RefreshReason.ImportedObject)
					RefreshName();

				if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
				{
					// The previous value of the flag is saved and put back, not just cleared, so
					// an outer caller that had it set keeps it set afterwards.
					bool settingNameCacheProps = this.settingNameCacheProperties;
					this.settingNameCacheProperties = true;
					RefreshName();
					this.settingNameCacheProperties = settingNameCacheProps;
				}

				if (wasSet(QueryPropertyMetadata))
				{
					if (this.Query != null)
					{
						// With no real custom name, the name becomes the new query's base name;
						// otherwise RefreshName keeps the custom part and applies the new prefix.
						if (!CustomNameIsSuffix && (StringUtils.IsEmpty(CustomName) || IsDefaultName(CustomName)))
							SetName(ModelExtensions.GetBaseNameForCalculatedName(Query, this));
						else
							RefreshName();
					}
					else 
					{
						// With the query cleared there is no prefix, so the current name is frozen
						// as a plain custom name. settingName stops RefreshName from reacting to
						// these two writes.
						if (!settingName)
						{
							settingName = true;
							try
							{
								CustomNameIsSuffix = false;
								CustomName = Name;
							}
							finally
							{
								settingName = false;
							}
						}
					}
				}

				// Runs after the query branch, so a directly set name is split using the prefix of
				// the query now assigned.
				if (wasSet(NamePropertyMetadata))
					RefreshNameCacheProperties();
				    
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// Argument synchronisation runs after the base refresh, once the new query is in
				// place.
				if (wasSet(QueryPropertyMetadata))
					ArgumentUtils.SynchronizeArguments<IInputParameter>(this);


				// Imported or merged references may not be valid in this module, so Query and Type
				// are coerced while their previous values are kept.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					QueryPropertyDescriptor.CoerceValueAndKeepPrevious(this);
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			#region IObjectWithWritableName Members

			bool IObjectWithWritableName.NameIsOptional { get { return false; } }

			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

			#endregion

			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Built lazily. Within this file it is read only from PropertyCollection,
					// under the type lock.
					if (specificProperties == null)
						specificProperties = new List<IPropertyDescriptor>()
						{
							NamePropertyDescriptor,
							QueryPropertyDescriptor,
							MaxRecordsPropertyDescriptor,
							TypePropertyDescriptor,
							CustomNamePropertyDescriptor,
							CustomNameIsSuffixPropertyDescriptor,
							
							new ChildrenWrapperPropertyDescriptor(ArgumentsCollectionMetadata.CollectionIndex, ArgumentsCollectionMetadata.Name),
							new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, MetadataCollectionMetadata.Name),
						};
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locks on the type so the static collection is built once even with
					// concurrent readers. inheritedProperties is created empty here, so the final
					// list holds the specific descriptors in the order CustomizePropertiesOrder
					// gives them.
					lock (typeof(ExecuteQuery))
					{
						if (inheritedProperties == null)
							inheritedProperties = new List<IPropertyDescriptor>();
						
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);

				// Reports the ElementsMetadata feature when any metadata child's kind has no
				// feature or a different one; addUsage gets no property descriptor.
				if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null
						|| c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}


			internal bool RefreshType()
			{
				// Type mirrors the query's type, or is null without a query. The result is always
				// true.
				Type = (this.Query == null) ? null : this.Query.Type;
				return true;
			}

	        public bool IsIndeedWatchable
	        {
                get { return true; }
	        }

			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
	            base.RefreshState(reason, wasSet, additionalDataGetter);
				// Type is refreshed after the base refresh, only when the Query property changed.
				if (wasSet(QueryPropertyMetadata))
				{
					RefreshType();
				}
			}

	        public override global::ServiceStudio.Model.Icon Icon
	        {
	            get
	            {
	                // Advanced queries get a dedicated icon; any other query, or none, uses the
	                // base icon.
	                if (Query is Nodes.AdvancedQuery)
	                    return "ServiceStudio.Framework/Images/ExecuteAdvancedQuery.ico".ToIcon();
	                return base.Icon;
	            }
	        }
		}
		
		public abstract partial class AbstractAssert : AbstractNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithWritableLabel
		{
            #region Scope Classes

		    protected class AbstractAssertScopeCache : AbstractNodeScopeCache
		    {
                /// <summary>
                /// Typed view of the owner passed to the constructor, so derived caches can read
                /// assert members without casting.
                /// </summary>
                private AbstractAssert Owner { get { return (AbstractAssert)this.owner; } }
                public AbstractAssertScopeCache(AbstractAssert owner) : base(owner) { }
                /// <summary>
                /// Adds only the base node entries; assert-specific caches extend this.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
		    }

		    protected class AbstractAssertScopeEntry : AbstractNodeScopeEntry
		    {
                private AbstractAssert Owner { get { return (AbstractAssert)this.OwnerObject; } }
                public AbstractAssertScopeEntry(ScopeEntry parent, AbstractObject context, AbstractAssert owner) : base(parent, context, owner) { }
		    }

		    #endregion Scope Classes

		}

		public sealed partial class Assert : AbstractAssert
		{
			#region Kind

			public sealed partial class Kind : AbstractAssertKind<Kind>
			{
                /// <summary>
                /// Loaded once by the static constructor and shared by all reads of Icon.
                /// </summary>
                private static readonly global::ServiceStudio.Model.Icon _icon;
                public override String TagName { get { return "TestNodes.Assert"; } }
				public override String DisplayName { get { return "Assert"; } }
				public override global::ServiceStudio.Model.Icon Icon { get { return _icon; } }
				public override bool ExcludeFromAutoDoc { get { return true; } }

				static Kind()
				{
					_icon = "ServiceStudio.Framework/Images/Assert.ico".ToIcon();
				}

				/// <summary>
				/// Loading and merging both create the node from an existing key;
				/// CreateInstanceInParent creates it under a parent instead.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new Assert(key); }
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new Assert(key); }
	            public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
	            {
	                return new Assert(parent);
	            }

				public override string DocName
				{
					get { return "Assert"; }
				}
				
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind { get { return Assert.ConditionPropertyDescriptor; } }
	    			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.Assert; } }

				/// <summary>
				/// Lists the serialised properties in the order yielded: position, disabled flag,
				/// label, then condition.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAssert.LabelPropertyDescriptor, AbstractAssert.LabelPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Assert.ConditionPropertyDescriptor, Assert.ConditionPropertyMetadata);
					}
				}

				/// <summary>
				/// Assert declares no runtime properties.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}

                /// <summary>
                /// Child collections are the outgoing links and the metadata entries.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children 
	            { 
	                get 
	                {
	                    yield return AbstractNode.LinksCollectionMetadata;
						yield return AbstractAssert.MetadataCollectionMetadata;
	                } 
	            }
			}
			#endregion Kind



			#region Scope Classes

			private class AssertScopeCache : AbstractAssertScopeCache
			{
				private Assert Owner { get { return (Assert)this.owner; } }
				public AssertScopeCache(Assert owner) : base(owner) { }
				/// <summary>
				/// Adds nothing beyond the abstract assert entries.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			private class AssertScopeEntry : AbstractAssertScopeEntry
			{
				private Assert Owner { get { return (Assert)this.OwnerObject; } }
				public AssertScopeEntry(ScopeEntry parent, AbstractObject context, Assert owner) : base(parent, context, owner) { }
			}

			#endregion Scope Classes
		}
  	}
}
