/*
 * Describes an ExecuteScriptAction node for the model framework: its Kind lists the property
 * descriptors and metadata the node carries, and the node reports one previous name and the
 * objects that can refer to it. The Kind yields three properties shared by all nodes before four
 * of the node's own. The node extends the base list of referring objects with its script action
 * when one is set.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {

    public static partial class ScriptNodes {

        public sealed partial class ExecuteScriptAction : AbstractNode, IReferedInScope {

            #region Kind

            public sealed partial class Kind : AbstractNodeKind<Kind> {
                /// <summary>
                /// A lazy sequence in a fixed order: position X, position Y and the disabled flag
                /// from AbstractNode, then name, script action, custom name and the suffix flag.
                /// Each pair couples a descriptor with its metadata.
                /// </summary>
                internal override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OriginalPropertiesMetadata {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExecuteScriptAction.NamePropertyDescriptor, ExecuteScriptAction.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExecuteScriptAction.ScriptActionPropertyDescriptor, ExecuteScriptAction.ScriptActionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExecuteScriptAction.CustomNamePropertyDescriptor, ExecuteScriptAction.CustomNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExecuteScriptAction.CustomNameIsSuffixPropertyDescriptor, ExecuteScriptAction.CustomNameIsSuffixPropertyMetadata);
                    }
                }
            }

            #endregion

            // Moved from ExecuteScriptAction.CollectionsAndExecuteTutorialBlockKind.cs: overrides of this design (no base member).
            /// <summary>
            /// This yields at most one name. A null previous value yields nothing; a non-null value
            /// yields its PreviousName even when that name is null or empty.
            /// </summary>
            internal override System.Collections.Generic.IEnumerable<string> GetCustomPreviousNames() {
                if (PreviousScriptActionValue != null) {
                    yield return PreviousScriptActionValue.PreviousName;
                }
            }

            /// <summary>
            /// Base results come first and keep their order. The script action is appended last,
            /// and only when the field holds one, so a node with no script action yields exactly
            /// what the base yields.
            /// </summary>
            internal override System.Collections.Generic.IEnumerable<AbstractObject> GetObjectsThatCanReferenceThis() {
                foreach (var obj in base.GetObjectsThatCanReferenceThis()) {
                    yield return obj;
                }
                if (_scriptAction != null) {
                    yield return _scriptAction.AsAbstractObject;
                }
            }
        }
    }
}
