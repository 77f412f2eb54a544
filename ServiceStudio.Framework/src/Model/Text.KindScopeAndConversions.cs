/*
 * Describes the Text widget kind to the model: the properties it edits and their order, the
 * runtime properties and child collections it exposes, and its default property. When scopes are
 * built, a Text's scope entry lists the inherited children and then a runtime Id entry of text
 * type, which matches the Id declared by the kind. Two kind conversions turn a Text into a
 * ReferenceText and back.
 */
#region Usings

using C5;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;

using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;

#endregion

namespace ServiceStudio.Model
{
  public static partial class NRWebWidgets
  {
    /// <summary>
    /// Represents a simple text kind placed in a Text
    /// </summary>
    [SuppressMessage("Microsoft", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Exposing the Kind is necessary.")]
    public sealed partial class Text : AbstractTopLevelWidget, ITextWidget
    {
      #region Internal Classes

      [SuppressMessage("Microsoft", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Kind instantiation should not pass null")]
      public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
      {
        private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Text.ico");

        /// <summary>
        /// Yields the editable properties lazily, on each enumeration, in a fixed order: custom
        /// style, name, value, then style.
        /// </summary>
        public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
        {
          get
          {
            yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
          }
        }

        /// <summary>
        /// Declares one runtime property, Id, with its flag set and type name "Text";
        /// TextScopeEntry.GetRuntimeProperties builds the matching scope entry, so the two should
        /// be changed together.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
        {
          get
          {
            yield return Triplet.Create("Id", true, "Text");
          }
        }

        /// <summary>
        /// Exposes two child collections: the shared metadata collection taken from
        /// AbstractNonReferenceWidget, and the extended properties collection.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children
        {
          get { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            yield return ExtendedPropertiesCollectionMetadata; }
        }


        /// <summary>
        /// Value is returned as this kind's default property.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
        {
          get { return NRWebWidgets.Text.ValuePropertyDescriptor; }
        }

      }
      #endregion

      #region Scope Management

      private class TextScopeCache : AbstractTopLevelWidgetScopeCache
      {
        private new Text Owner { get { return (Text)owner; } }

        public TextScopeCache(Text owner)
          : base(owner)
        {
        }

        /// <summary>
        /// Only forwards to the base, so a Text adds no cache entries beyond those of any top-level
        /// widget.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();
        }
      }

      private partial class TextScopeEntry : AbstractTopLevelWidgetScopeEntry
      {
        private new Text Owner { get { return (Text)OwnerObject; } }

        public TextScopeEntry(Scope.ScopeEntry parent, AbstractObject context, Text owner)
          : base(parent, context, owner)
        {
        }

        /// <summary>
        /// Inherited children come first and the runtime properties after them, so Id is listed
        /// after every base entry; Concat reads both sequences lazily.
        /// </summary>
        protected override IEnumerable<Scope.ScopeEntry> GetChildren()
        {
          return base.GetChildren().Concat(GetRuntimeProperties());
        }

        private IEnumerable<Scope.ScopeEntry> GetRuntimeProperties()
        {
          yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
        }
      }

      #endregion

      #region Conversion

      /// <summary>
      /// Converts a Text into a ReferenceText; the behaviour comes from the generic base for
      /// referenceable elements, and this class only fixes the source and target kinds.
      /// </summary>
      public sealed class FromTextToReferenceTextConversion : FromReferenceableElementToReferenceElementConversion<FromTextToReferenceTextConversion>
      {
        public override AbstractObjectKind SourceKind { get { return Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ReferenceText.Kind.Instance; } }
      }

      /// <summary>
      /// The reverse conversion, from ReferenceText back to Text, built on
      /// AutoRegistryKindConversion with only the two kinds supplied.
      /// </summary>
      public sealed class FromReferenceTextToTextConversion : AutoRegistryKindConversion<FromReferenceTextToTextConversion>
      {
        public override AbstractObjectKind SourceKind { get { return ReferenceText.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return Kind.Instance; } }
      }

      #endregion
    }
  }
}
