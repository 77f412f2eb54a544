/*
 * Defines the kind descriptors for session variables and site properties, which tell the model
 * framework how to name, create, place, document and list the properties of each object type. Each
 * Kind builds a new instance from an ObjectKey both when loading and when merging, and accepts
 * only an ESpace kind as parent. For session variables, a scope cache and scope entry hook the
 * variable into name lookup, and the entry reports read-only status taken from the owning
 * variable. The static Collections method answers which child collections hold objects of a given
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Internal;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.MetaModel.Enumerations;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class SessionVariable : AbstractGlobalVariable, ISessionVariable {
			public sealed partial class Kind : AbstractGlobalVariableKind<Kind> {
				/// <summary>
				/// Set once by the static constructor and shared by every object of this kind.
				/// </summary>
				private static readonly Icon _icon;
				public override string TagName {
					get { return "Variables.SessionVariable"; }
				}
				public override string DisplayName {
					get { return "Session Variable"; }
				}
				public override Icon Icon {
					get { return _icon; }
				}
				/// <summary>
				/// Loading and merging both produce a fresh SessionVariable bound to the given key.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new SessionVariable(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new SessionVariable(key);
				}
				protected override string ESpaceTreeFolder {
					get { return "Session Variables"; }
				}
			
				// Kind of object in its parent
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					// Both conditions must hold: the base rules and an exact match to the ESpace
					// kind singleton, so a session variable under any other parent kind is
					// rejected, even one the base check accepts.
					return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
				}
	
				// object attributes
			
				public override RuntimeKind RuntimeKind {
					get { return RuntimeKind.SessionVariable; }
				}
				public override string DefaultName {
					get { return "Variable"; }
				}
				public override int PropertyHelpId {
					get { return 15001; }
				}
				public override int HelpId {
					get { return 17135; }
				}
				public override bool IsSoftwareUnit {
					get { return true; }
				}
				public override string DocName {
					get { return "SessionVariable"; }
				}
				public override bool CountReferers {
					get { return true; }
				}
				public override bool DocSummary {
					get { return true; }
				}
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.ESPACE_SESSION_VARIABLE; }
				}
			
				// object properties
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					// An iterator, so the pairs are produced afresh on each enumeration. Consumers
					// see them in this order: the shared name, description and
					// created/modified/merged fields first, then the variable-specific read-only
					// flag, type, default value and folder.
					get {
						// Uses the name descriptor and default metadata declared on
						// AbstractVariable rather than ones specific to this kind.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
					
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsReadOnlySessionVariablePropertyDescriptor, IsReadOnlySessionVariablePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
					}
				}
				public override IEnumerable<Triplet<string /* Name */, bool /* Encrypted */, string /* ESpace Type */>> RuntimeProperties {
					get {
						// Session variables expose no runtime properties; callers get an empty
						// sequence, never null.
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}
				public override IEnumerable<CollectionMetadata> Children {
					get {
						// The metadata collection is the only child collection this kind reports.
						yield return MetadataCollectionMetadata;
					}
				}
	
				// creation
				static Kind() {
					// Runs once before this Kind type is first used, so _icon is already set when
					// the Icon getter returns it.
					_icon = "ServiceStudio.Framework/Images/SessionVariable.ico".ToIcon();
				}
			}
			private class SessionVariableScopeCache : AbstractGlobalVariableScopeCache {
				private SessionVariable Owner { get { return (SessionVariable) owner; } }
				public SessionVariableScopeCache(SessionVariable owner)
					: base(owner) {
				}
	
				/// <summary>
				/// Adds no entries beyond those the base global-variable cache adds.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			private class SessionVariableScopeEntry : AbstractGlobalVariableScopeEntry {
				private SessionVariable Owner { get { return (SessionVariable) OwnerObject; } }
	
				public SessionVariableScopeEntry(ScopeEntry parent, AbstractObject context, SessionVariable owner)
					: base(parent, context, owner) {
				}
	
				/// <summary>
				/// Returns if the Session Variable is Read-only or not
				/// </summary>
				public override bool IsReadOnly {
					get {
						// Reads the owning variable's flag on every call, so a change to the
						// variable shows here without rebuilding the entry.
						return Owner.IsReadOnly;
					}
				}
			}
		
			#region Collections
			/// <summary>
			/// Hides the inherited Collections; Type here is the generic parameter, not
			/// System.Type. Because this is an iterator, the body runs only when the result is
			/// enumerated, so the check in the else branch happens then and not at the call.
			/// Example: Collections&lt;IIntermediateObject&gt;() yields the metadata collection,
			/// while any other type yields nothing after the check.
			/// </summary>
			public static new IEnumerable<CollectionMetadata> Collections<Type>() {
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
				} else {
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			#endregion
		}
	
		public sealed partial class SiteProperty : AbstractGlobalVariable, ISiteProperty {
			public sealed partial class Kind : AbstractGlobalVariableKind<Kind> {
				private static readonly Icon _icon;
				public override string TagName {
					get { return "Variables.SiteProperty"; }
				}
				public override string DisplayName {
					get { return "Site Property"; }
				}
				public override Icon Icon {
					get { return _icon; }
				}
				/// <summary>
				/// As with session variables, loading and merging both create a SiteProperty on the
				/// given key.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new SiteProperty(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new SiteProperty(key);
				}
				protected override string ESpaceTreeFolder {
					get { return "Site Properties"; }
				}
			
				// Kind of object in its parent
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					// Same rule as for session variables: the base check must pass and the parent
					// must be the ESpace kind itself.
					return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
				}
	
				// object attributes
			
				public override string DefaultName {
					get { return "Property"; }
				}
				public override int PropertyHelpId {
					get { return 15003; }
				}
				public override int HelpId {
					get { return 17138; }
				}
				public override bool IsSoftwareUnit {
					get { return true; }
				}
				public override string DocName {
					get { return "SiteProperty"; }
				}
				public override bool CountReferers {
					get { return true; }
				}
				public override bool DocSummary {
					get { return true; }
				}
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
					// Tags site properties with their own software unit class, distinct from the
					// session-variable class used above.
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.ESPACE_SITE_PROPERTY; }
				}
			}
		}
	}
}
