/*
 * Lists the Task node kind's properties as descriptor and metadata pairs through an override of
 * OriginalPropertiesMetadata from the base content-node kind. The sequence opens with the
 * properties inherited from AbstractNode and AbstractContentNode and then continues with those
 * declared on ScriptNodes.Task. That gives thirty pairs in all. In every pair, the descriptor and
 * the metadata come from static fields with the same name stem, so each entry keeps a property and
 * its metadata together.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {

    public static partial class ScriptNodes {

        public sealed partial class Task : Nodes.AbstractContentNode {

            #region Kind

            public sealed partial class Kind : Nodes.AbstractContentNodeKind<Kind> {
                /// <summary>
                /// Iterator body: nothing is built until a caller enumerates. Each enumeration
                /// calls Pair.Create again for every entry and reads the static fields at that
                /// moment, so repeated enumerations yield the same thirty entries in the same
                /// order.
                /// </summary>
                internal override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OriginalPropertiesMetadata {
                    get {
                        // The explicit type arguments make every pair a Pair<PropertyDescriptor,
                        // PropertyMetadata>. That matches the sequence's declared element type
                        // whatever the declared types of the individual static fields are.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        // X, Y and IsDisabled come from AbstractNode, the same base whose links
                        // collection the two sibling ScriptNodes kinds report.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // Name is the only pair taken from AbstractContentNode, the direct base of
                        // Task, and it closes the inherited part of the list.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractContentNode.NamePropertyDescriptor, Nodes.AbstractContentNode.NamePropertyMetadata);
                        // From here on, every descriptor and metadata field is declared on
                        // ScriptNodes.Task itself rather than inherited.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.PreparationPropertyDescriptor, ScriptNodes.Task.PreparationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.OutputParametersPropertyDescriptor, ScriptNodes.Task.OutputParametersPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.TaskValidationsPropertyDescriptor, ScriptNodes.Task.TaskValidationsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.TaskErrorMessagePropertyDescriptor, ScriptNodes.Task.TaskErrorMessagePropertyMetadata);
                        // LastExecuted comes just before a run of six Runtime-prefixed properties,
                        // running from RuntimeType through RuntimeApiUrl.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.LastExecutedPropertyDescriptor, ScriptNodes.Task.LastExecutedPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.RuntimeTypePropertyDescriptor, ScriptNodes.Task.RuntimeTypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.RuntimeNamePropertyDescriptor, ScriptNodes.Task.RuntimeNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.RuntimeOutputPropertyDescriptor, ScriptNodes.Task.RuntimeOutputPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.RuntimeResultPropertyDescriptor, ScriptNodes.Task.RuntimeResultPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.RuntimeFeedbackPropertyDescriptor, ScriptNodes.Task.RuntimeFeedbackPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.RuntimeApiUrlPropertyDescriptor, ScriptNodes.Task.RuntimeApiUrlPropertyMetadata);
                        // IsExposed and Description follow the Runtime run.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.IsExposedPropertyDescriptor, ScriptNodes.Task.IsExposedPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.DescriptionPropertyDescriptor, ScriptNodes.Task.DescriptionPropertyMetadata);
                        // Attributes and AttributesSerialized are two separate entries, each with
                        // its own descriptor and metadata field.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.AttributesPropertyDescriptor, ScriptNodes.Task.AttributesPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.AttributesSerializedPropertyDescriptor, ScriptNodes.Task.AttributesSerializedPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.UrlPropertyDescriptor, ScriptNodes.Task.UrlPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.WidgetsPropertyDescriptor, ScriptNodes.Task.WidgetsPropertyMetadata);
                        // IsMinimal, IsModified and IsSlavePageAsDefault form a run of three
                        // Is-prefixed entries.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.IsMinimalPropertyDescriptor, ScriptNodes.Task.IsMinimalPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.IsModifiedPropertyDescriptor, ScriptNodes.Task.IsModifiedPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.IsSlavePageAsDefaultPropertyDescriptor, ScriptNodes.Task.IsSlavePageAsDefaultPropertyMetadata);
                        // The Labe descriptor and metadata fields share that name stem exactly as
                        // declared.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.LabePropertyDescriptor, ScriptNodes.Task.LabePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.UseThemeInDesignPropertyDescriptor, ScriptNodes.Task.UseThemeInDesignPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.FormPropertyDescriptor, ScriptNodes.Task.FormPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.ResponsiveDialogPropertyDescriptor, ScriptNodes.Task.ResponsiveDialogPropertyMetadata);
                        // WarningsAmount is the second-to-last entry.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.WarningsAmountPropertyDescriptor, ScriptNodes.Task.WarningsAmountPropertyMetadata);
                        // InteractionScript is the thirtieth and last pair yielded, after which
                        // enumeration ends.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Task.InteractionScriptPropertyDescriptor, ScriptNodes.Task.InteractionScriptPropertyMetadata);
                    }
                }
            }

            #endregion
        }
    }
}
