#pragma warning disable CS8019 // ignore unnecessary using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using static ServiceStudio.Model.EspaceConfigurations;
using ServiceStudio.Model.HtmlModel;
using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;


namespace ServiceStudio.Model {
    #region WebWidgets
    public static partial class WebWidgets {
        // Moved here from WebWidgets_Abstracts.cs: this design's serialization marker names a Kind
        // member of the abstract class (there is none; its kind is AbstractWebBlockInstanceKind)
        // as a non-constant attribute argument.
        [SSSerializable(AbstractWebBlockInstance.Kind.InstanceSafe)]
        public abstract partial class AbstractWebBlockInstance {
            // moved from WebWidgetsGen.WidgetDeclarations.cs: this design's scope children (an override of a member no scope entry
            // declares); the built AbstractWebBlockInstanceScopeEntry (AbstractWebBlockInstance.cs) yields the same
            // Id runtime property from GetChildren
			protected partial class AbstractWebBlockInstanceScopeEntry : AbstractTopLevelWidgetScopeEntry {
				protected override IEnumerable<ScopeEntry> GetScopeEntryChildren() {
					// Block instances expose only their "Id" at runtime, so this is the one child
					// of the scope entry.
					yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
				}
			}

            #region Public properties

            // Just return null and no logical subset, the CFC is handled with the new CF for all widgets
            ConditionalFormattingCollection BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature.GetConditionalFormattings() {
                // This explicit interface member always returns null, so callers through
                // IWebWidgetSignature must accept a null collection rather than an empty one.
                return null;
            }
            #endregion // Public properties

            #region Protected properties
            #endregion // Protected properties

            #region Properties
            #region PropertyMetaData
            #endregion // PropertyMetaData

            #region Private fields
            private String _name;
            private ServiceStudio.Model.Interfaces.IServerWebBlock _sourceWebBlock;
            private PreviousValue _previousSourceWebBlockValue;
            private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
            private String _customName;
            private Boolean _customNameIsSuffix;
            #endregion // Private fields

            #endregion // Properties

            /// <summary>
            /// The Metaobject Kind that represents this class
            /// </summary>
            public override AbstractObjectKind MetaobjectKind {
                get {
                    // The kind is shared with web blocks rather than being a distinct instance
                    // kind, so anything keyed on MetaobjectKind handles an instance the same way
                    // as the block node kind.
                    return Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance;
                }
            }
            #region Children
            #region Collection Children
            #endregion // Collection Children

            private ISSCollection<Argument> _arguments;

            private ISSSequence<WebWidgets.PlaceholderArgument> _placeholderArguments;

            private ISSCollection<ReferenceParameterArgument> _referenceParameterArguments;

            #region PropertyMetaData for Collection Children
            #endregion // PropertyMetaData for Collection Children

            #region Design-Time Default Values
            #region Derived
            #endregion // Derived
            #endregion // Design-Time Default Values

            #region Keys for Collection Children

            #endregion // Keys for Collection Children
            #region IEnumerable<AbstractObject> GetChildren()
            public IEnumerable<AbstractObject> GetChildren() {
                // Direct children come first and the source block is yielded last, so consumers
                // that walk children see the referenced block after the instance's own children.
                foreach (AbstractObject obj in (GetDirectChildren())) {
                    yield return obj;
                }
                // The source block is yielded only when set, so an instance with no source block
                // contributes no null entry.
                if ((_sourceWebBlock != null)) {
                    yield return (((ServiceStudio.Model.Interfaces.IObject)(_sourceWebBlock)).AsAbstractObject);
                }
            }
            #endregion
            #region Enumerable<AbstractObject> OtherChildren()
            private IEnumerable<AbstractObject> OtherChildren() {
                // Each collection is checked for null because the collections are created lazily,
                // on first add or by the metadata initializer.
                if ((_arguments != null)) {
                    foreach (Argument child in _arguments) {
                        yield return child;
                    }
                }
                if ((_placeholderArguments != null)) {
                    foreach (WebWidgets.PlaceholderArgument child in _placeholderArguments) {
                        yield return child;
                    }
                }
                if ((_referenceParameterArguments != null)) {
                    foreach (ReferenceParameterArgument child in _referenceParameterArguments) {
                        yield return child;
                    }
                }
            }
            #endregion
            #region void AddChild(AbstractObject child, bool addToAll)
            private void OtherAddChild(AbstractObject child, bool addToAll) {
                if ((child is Argument)) {
                    // The collection is created on first add so that an instance with no arguments
                    // never allocates one.
                    if ((_arguments == null)) {
                        Arguments = Collections.Initialize(_arguments, this, ArgumentsCollectionMetadata);
                    }
                    // With addToAll the child is added unconditionally; otherwise AddNotNull is
                    // used, so the two paths differ in how a null child is treated.
                    if (addToAll) {
                        _arguments.Add(((Argument)(child)));
                        return;
                    }
                    _arguments.AddNotNull(((Argument)(child)));
                    return;
                }
                if ((child is WebWidgets.PlaceholderArgument)) {
                    if ((_placeholderArguments == null)) {
                        PlaceholderArguments = Collections.Initialize(_placeholderArguments, this, PlaceholderArgumentsCollectionMetadata);
                    }
                    if (addToAll) {
                        _placeholderArguments.Add(((WebWidgets.PlaceholderArgument)(child)));
                        return;
                    }
                    _placeholderArguments.AddNotNull(((WebWidgets.PlaceholderArgument)(child)));
                    return;
                }
                if ((child is ReferenceParameterArgument)) {
                    if ((_referenceParameterArguments == null)) {
                        ReferenceParameterArguments = Collections.Initialize(_referenceParameterArguments, this, ReferenceParameterArgumentsCollectionMetadata);
                    }
                    if (addToAll) {
                        _referenceParameterArguments.Add(((ReferenceParameterArgument)(child)));
                        return;
                    }
                    _referenceParameterArguments.AddNotNull(((ReferenceParameterArgument)(child)));
                }
            }
            #endregion
            #region bool RemoveChild(AbstractObject child)
            private bool OtherRemoveChild(AbstractObject child) {
                // Remove assumes the matching collection already exists; calling it before any
                // child of that type was added throws NullReferenceException.
                if ((child is Argument)) {
                    _arguments.Remove(((Argument)(child)));
                    return true;
                }
                if ((child is WebWidgets.PlaceholderArgument)) {
                    _placeholderArguments.Remove(((WebWidgets.PlaceholderArgument)(child)));
                    return true;
                }
                if ((child is ReferenceParameterArgument)) {
                    _referenceParameterArguments.Remove(((ReferenceParameterArgument)(child)));
                    return true;
                }
                // False tells the caller the child was of none of the three handled types.
                return false;
            }
            #endregion
            #region bool RemoveChildByIndex(AbstractObject child, int indexInParent)
            private bool OtherRemoveChildByIndex(AbstractObject child, int indexInParent) {
                if ((child is Argument)) {
                    ((Argument)(child)).LogicalIndex = indexInParent;
                    _arguments.Remove(((Argument)(child)));
                    return true;
                }
                if ((child is WebWidgets.PlaceholderArgument)) {
                    ((WebWidgets.PlaceholderArgument)(child)).LogicalIndex = indexInParent;
                    // Placeholder arguments are the ordered sequence, so removal goes by position
                    // and indexInParent must match the child's current index; the other two
                    // collections remove by identity.
                    _placeholderArguments.RemoveAt(indexInParent);
                    return true;
                }
                if ((child is ReferenceParameterArgument)) {
                    ((ReferenceParameterArgument)(child)).LogicalIndex = indexInParent;
                    _referenceParameterArguments.Remove(((ReferenceParameterArgument)(child)));
                    return true;
                }
                return false;
            }
            #endregion
            #endregion // Children


            #region Verify

            #region Other verify
            #endregion // Other verify

            #endregion

            #region IDraggableObject overrides and supported drop types

            #endregion // IDraggableObject overrides and supported drop types

            #region Paste Target
            #endregion // Paste Target

            #region Drop Target
            #endregion

            #region Command Target
            #endregion // Command Target

            #region Dependency Analyzer
            #endregion // Dependency Analyzer

            #region Possible Actions
            #endregion


            #region CustomStyle/CustomClass
            #endregion

            #region Validations

            /// <summary>
            /// Invalidate verify-cache
            /// </summary>
                    }
                }
            }

            #region member = WidgetWithVariables.GetVariables()
            /// <summary>
            /// Get variables present in the widget's expressions.
            /// </summary>
            /// <returns>Enumerable with all variables in the widget and all the children widgets</returns>
            private IEnumerable<AbstractExpression> InternalGetVariables() {
                //Widget properties
                foreach (AbstractExpression variable in Expressions) {
                    // The instance's own expressions come before the argument values, and each
                    // argument's value is yielded before the variables of its content.
                    yield return variable;
                }
                if ((_arguments != null)) {
                    foreach (Argument child in _arguments) {
                        //Widget argument value
                        yield return child.Value;
                        //Expand widgets if they are widgets with variables;
                        if ((child.Content is ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                            // Content is expanded only when it also holds variables, and a null
                            // result from it is skipped, so nesting of any depth is flattened into
                            // one sequence.
                            IEnumerable<AbstractExpression> w = (((ServiceStudio.Model.Interfaces.IWidgetWithVariables)(child.Content)).GetVariables());
                            if ((w != null)) {
                                foreach (AbstractExpression v in w) {
                                    yield return v;
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Ensures that the variables cache reflects the current object state.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IWidgetWithVariables.RefreshVariables() {
                // The method returns at once unless the cache is marked dirty, so repeated calls
                // cost nothing until the cache is next invalidated.
                if ((((ServiceStudio.Model.Interfaces.IWidgetWithVariables)(this)).VariablesDirty != true)) {
                    return ;
                }
                ((Nodes.WebEditor)(Root)).WebEditor.GetVariableReferencesCollector().Clear(this);
                ((TreeObject)(this)).VariablesSetDependentDirty = true;
                // The references previously collected for this widget are cleared before they are
                // gathered again, so references that were removed do not linger; the cast assumes
                // the root is a WebEditor node.
                foreach (AbstractExpression expression in InternalGetVariables()) {
                    _RefreshVariables(expression, this, ((TreeObject)(this)).GetParentScreen());
                }
                ((ServiceStudio.Model.Interfaces.IWidgetWithVariables)(this)).VariablesDirty = false;
            }
            /// <summary>
            /// Invalidate variables cache
            /// </summary>
            void ServiceStudio.Model.Interfaces.IWidgetWithVariables.InvalidateVariablesCache() {
                ((ServiceStudio.Model.Interfaces.IWidgetWithVariables)(this)).VariablesDirty = true;
                // Only arguments are invalidated; placeholder and reference parameter arguments
                // are not, because they are not walked by InternalGetVariables.
                if ((_arguments != null)) {
                    foreach (Argument child in _arguments) {
                        ((ServiceStudio.Model.Interfaces.IWidgetWithVariables)(child)).InvalidateVariablesCache();
                    }
                }
            }
            #endregion

            #region ITranslatableContentContainer Implementation
            #endregion // ITranslatableContentContainer Implementation
            #endregion // Validations
        }
    }
    #endregion
}
