/*
 * Models a Validate script node, a meta object holding an optional single-line label and a
 * condition expression. Both setters record an undo field change under the write lock and raise
 * property updates. DisplayName comes from the label, then the condition text, then the base name.
 * The node exposes its two properties through Properties, name lookup and display-name
 * dependencies, checks the condition during validation, and reports which collections may hold
 * intermediate or metadata objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Types;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ProcessWatcher;

namespace ServiceStudio.Model {
  public static partial class ScriptNodes {
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed partial class Validate : AbstractNode, IObjectWithWritableLabel {
      /// <summary>
      /// Label text stored after SetLabel normalizes it.
      /// </summary>
      private string _label;
      /// <summary>
      /// Property list cached on the first read of Properties.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;
      public sealed override AbstractNodeKind AbstractNodeKind {
        get { return AbstractNodeKind<Kind>.Instance; }
      }

      /// <summary>
      /// The value is normalized before the comparison, so the equality check is made against the
      /// stored form. The undo field change is recorded before the field is overwritten, and
      /// nothing happens when the value is unchanged.
      /// </summary>
      private void SetLabel(String value, SetReason reason) {
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_label != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
            _label = value;
            OnPropertyUpdate(LabelPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      /// <summary>
      /// Unlike SetLabel, this setter suppresses the property update when SkipPropertyUpdate(value)
      /// says so. The field and the undo record still change.
      /// </summary>
      private void SetCondition(AbstractExpression value, SetReason reason) {
        if (_condition != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
            _condition = value;
            if (!SkipPropertyUpdate(value)) {
              OnPropertyUpdate(ConditionPropertyMetadata);
            }
          } finally {
            ExitWriteLock();
          }
        }
      }

      public String Label {
        get { return _label; }
        set { SetLabel(value, SetReason.PropertyChanged); }
      }

      public override bool IsMetaObject {
        get { return true; }
      }

      /// <summary>
      /// Example: an empty label with condition text x &gt; 0 yields "Validate x &gt; 0". An empty
      /// condition text yields "Validate " because concatenating null adds nothing.
      /// </summary>
      public sealed override String DisplayName {
        get {
          if (!StringUtils.IsEmpty(Label)) {
            return StringUtils.RemoveNewLines(Label);
          } else if (Condition != null) {
            String conditionText = Condition.GetText();
            return "Validate " + (StringUtils.IsEmpty(conditionText) ? null : StringUtils.RemoveNewLines(conditionText));
          }
          return base.DisplayName;
        }
      }

      [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "visitor")]
      [DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor) {
        visitor.Visit(this);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "reason")]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
        return visitor.OnEnter(this);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "reason")]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
        visitor.OnExit(this);
      }

      public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
        get {
          yield return ConditionPropertyDescriptor;
          yield return LabelPropertyDescriptor;
        }
      }

      /// <summary>
      /// Base properties followed by Label and Condition, materialized once with ToArray and then
      /// reused.
      /// </summary>
      public override IEnumerable<PropertyDescriptor> Properties {
        get {
          if (properties == null) {
            properties = base.Properties.Concat(
              LabelPropertyDescriptor,
              ConditionPropertyDescriptor).ToArray();
          }
          return properties;
        }
      }

      /// <summary>
      /// Matches the names of the two own properties before deferring to the base lookup.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(String name) {
        if (name == LabelPropertyDescriptor.Name) {
          return LabelPropertyDescriptor;
        } else if (name == ConditionPropertyDescriptor.Name) {
          return ConditionPropertyDescriptor;
        }
        return base.GetPropertyByName(name);
      }

      /// <summary>
      /// Beyond the base checks, only the condition gets a property-level validation here.
      /// </summary>
      protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
        base.ValidateProperties(addMessage);

        ConditionPropertyDescriptor.Validate(this, addMessage);
      }

      /// <summary>
      /// Intermediate objects may live in the metadata or links collections, and objects with
      /// metadata only in links. Any other type is passed to
      /// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because this is an
      /// iterator, that check runs only when the result is enumerated.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        if (typeof(Type) == typeof(IIntermediateObject)) {
          yield return MetadataCollectionMetadata;
          yield return AbstractNode.LinksCollectionMetadata;
        } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
          yield return AbstractNode.LinksCollectionMetadata;
        } else {
          CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
      }
    }
  }
}
