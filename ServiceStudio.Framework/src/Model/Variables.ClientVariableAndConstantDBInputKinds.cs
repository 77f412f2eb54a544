/*
 * Defines metadata for two model object kinds: a client variable and a constant DB input
 * parameter. Each Kind supplies its tag and display names, documentation flags and software unit
 * class. It also decides which parent kinds may hold its objects and builds instances when they
 * are loaded or merged. The client variable kind lists its editable properties and one child
 * collection. Its scope cache and scope entry classes plug client variables into name lookup,
 * where the entry becomes read-only inside a data screen action flow. The input parameter kind can
 * also create a sibling under the same parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;

namespace ServiceStudio.Model {
  public static partial class Variables {
    public sealed partial class ClientVariable {
      public sealed new partial class Kind : Variables.AbstractGlobalClientVariableKind<Variables.ClientVariable.Kind> {
        /// <summary>
        /// Assigned once in the static constructor and then shared by every use of the kind, so the
        /// icon file is converted only once.
        /// </summary>
        private static readonly Icon _icon;
        public override string TagName {
          get { return "Variables.ClientVariable"; }
        }
        
        public override string DisplayName {
          get { return "Client Variable"; }
        }
        
        
        static Kind() {
          _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ClientVariable.ico");
        }
        public override Icon Icon {
          get {
            return _icon;
          }
        }
        
        /// <summary>
        /// The loader and merge paths both build the object from its key with the same constructor,
        /// so loaded and merged client variables start out alike.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
          return new ClientVariable(key);
        }
        
        
        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
          return new ClientVariable(key);
        }
        
        
        protected override string ESpaceTreeFolder {
          get {
            return "Client Variables";
          }
        }
        
        
        /// <summary>
        /// Both checks must pass. The parent is compared by reference to the ESpace kind singleton,
        /// so a client variable placed under any other kind is rejected even when the base check
        /// allows it.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
          return BaseIsAllowedInKind(parentKind) && (parentKind == Model.AbstractObjectKind<Model.ESpace.Kind>.Instance);
        }
        
        public override RuntimeKind RuntimeKind {
          get {
            return RuntimeKind.ClientVariable;
          }
        }
        
        public override string DefaultName {
          get { return "Variable"; }
        } 
        
        /// <summary>
        /// This help id is the same value that HelpId returns, so the property help and the general
        /// help point to one topic.
        /// </summary>
        public override int PropertyHelpId {
          get { return 30206; }
        } 
        
        public override int HelpId {
          get { return 30206; }
        }
        
        public override bool IsSoftwareUnit { get { return true; } } 
        
        
      #region DocGen
        public override string DocName {
          get { return "ClientVariable"; }
        }
        
        /// <summary>
        /// Documentation generation counts referers for this kind and includes it in the summary.
        /// </summary>
        public override bool CountReferers { get { return true; } }
        
        public override bool DocSummary { get { return true; } }
      #endregion
        
        public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature {
          get {
            return ModelFeatures.ModelFeatures.ClientVariables;
          }
        }

        public override SoftwareUnitClass SoftwareUnitClass {
          get {
            return SoftwareUnitClass.Variable;
          }
        }

        /// <summary>
        /// The iterator yields the pairs lazily and restarts on each enumeration. Callers receive
        /// them in a fixed order: the name first, then the description and the audit fields, then
        /// the type, default value and folder. Reordering these lines changes the order consumers
        /// see.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
          get {
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractGlobalClientVariable.DescriptionPropertyDescriptor,
                Variables.AbstractGlobalClientVariable.DescriptionPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractGlobalClientVariable.CreatedByPropertyDescriptor,
                Variables.AbstractGlobalClientVariable.CreatedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractGlobalClientVariable.LastModifiedByPropertyDescriptor,
                Variables.AbstractGlobalClientVariable.LastModifiedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractGlobalClientVariable.LastModifiedDatePropertyDescriptor,
                Variables.AbstractGlobalClientVariable.LastModifiedDatePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractGlobalClientVariable.LastMergedByPropertyDescriptor,
                Variables.AbstractGlobalClientVariable.LastMergedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractGlobalClientVariable.LastMergedDatePropertyDescriptor,
                Variables.AbstractGlobalClientVariable.LastMergedDatePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ClientVariable.TypePropertyDescriptor, ClientVariable.TypePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractGlobalClientVariable.DefaultValuePropertyDescriptor,
                Variables.AbstractGlobalClientVariable.DefaultValuePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ClientVariable.FolderPropertyDescriptor, ClientVariable.FolderPropertyMetadata);
          }
        }

        /// <summary>
        /// Client variables expose no runtime properties, so callers get an empty sequence rather
        /// than null.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
          get {
            return Enumerable.Empty<Triplet<string, bool, string>>();
          }
        }

        /// <summary>
        /// The metadata collection is the only child collection a client variable declares.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
          get {
            yield return Variables.AbstractGlobalClientVariable.MetadataCollectionMetadata;
          }
        }
      }

      #region Scopes
      /// <summary>
      /// Adds nothing beyond the base global client variable entries, because AddEntries only
      /// delegates to the base.
      /// </summary>
      private class ClientVariableScopeCache : Variables.AbstractGlobalClientVariable.AbstractGlobalClientVariableScopeCache {
        public ClientVariableScopeCache(ClientVariable owner)
          : base(owner) { }

        /// <summary>
        /// The cast cannot fail for entries built through the constructor, since it accepts only a
        /// ClientVariable.
        /// </summary>
        private ClientVariable Owner {
          get { return (ClientVariable)owner; }
        }

        protected override void AddEntries() {
          base.AddEntries();
        }
      }
      private class ClientVariableScopeEntry : Variables.AbstractGlobalClientVariable.AbstractGlobalClientVariableScopeEntry {
        public ClientVariableScopeEntry(ScopeEntry parent, AbstractObject context, ClientVariable owner)
          : base(parent, context, owner) { }

        ClientVariable Owner {
          get { return (ClientVariable)OwnerObject; }
        }

        /// <summary>
        /// Inside a data screen action flow the variable is read-only whatever the base says. In
        /// every other context the base decision stands.
        /// </summary>
        public override bool IsReadOnly {
          get {
            if (Context.IsInside<NRFlows.DataScreenActionFlow>())
              return true;

            return base.IsReadOnly;
          }
        }
      }
      #endregion Scopes

      #region Interfaces
        
      #endregion
      }

    public sealed partial class ConstantDBInputParameter {
      public sealed new partial class Kind : Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>, global::ServiceStudio.Model.Interfaces.IHasSiblingCreationCommandKind {
        public override string TagName {
          get { return "Variables.ConstantDBInputParameter"; }
        }
        
        public override string DisplayName {
          get { return "Input Parameter"; }
        }
        
      #region Interfaces
        /// <summary>
        /// The kind check on obj runs first, so the later cast of its parent applies only to
        /// objects of this kind. The new parameter is attached to that same parent with null as its
        /// second argument, and the hook runs before the sibling is returned.
        /// </summary>
        public AbstractObject CreateSibling(AbstractObject obj) {
          obj.AbstractObjectKind.MustBe(this);
          var sibling = new ConstantDBInputParameter((Interfaces.IParent<ConstantDBInputParameter>)obj.GetParent(), null);
          OnAfterCreateSibling(sibling);
          return sibling;
        }
        
        
        /// <summary>
        /// Loading and merging use the same key constructor, so both paths produce the same initial
        /// object.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
          return new ConstantDBInputParameter(key);
        }
        
        
        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
          return new ConstantDBInputParameter(key);
        }
        #endregion
        
        /// <summary>
        /// Besides the base check, only three parents are accepted: the web external site node
        /// kinds from the Nodes and NRNodes namespaces and the email screen content kind.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
          return BaseIsAllowedInKind(parentKind) && (parentKind == Model.AbstractNodeKind<Model.Nodes.WebExternalSite.Kind>.Instance ||
                 parentKind == Model.Nodes.AbstractWebContentNodeKind<Model.Nodes.EmailScreen.Kind>.Instance ||
                 parentKind == Model.AbstractNodeKind<Model.NRNodes.WebExternalSite.Kind>.Instance);
        }
        
      #region DocGen
        /// <summary>
        /// Documentation lists this kind as InputParameter, while its tag name keeps the full
        /// ConstantDBInputParameter form.
        /// </summary>
        public override string DocName {
          get { return "InputParameter"; }
        }
        
        public override bool CountReferers { get { return true; } }
        
        public override bool DocSummary { get { return true; } }
      #endregion
        
        /// <summary>
        /// Returns true to match the CreateSibling implementation above, which is what backs the
        /// sibling creation command for this kind.
        /// </summary>
        public override bool HasSiblingCreationCommand {
          get { return true; }
        }
        
        public override SoftwareUnitClass SoftwareUnitClass {
          get {
            return SoftwareUnitClass.Variables_ConstantDBInputParameter;
          }
        }
      }
    }
  }
}
