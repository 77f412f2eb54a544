namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Internal.Db;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ProcessWatcher;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.UserSettings;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static partial class WebWidgets
    {
        public sealed partial class ReferenceInput : AbstractReferenceInput, BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput
        {
            public sealed override WebWidgets.AbstractReferenceInputKind AbstractReferenceInputKind => WebWidgets.AbstractReferenceInputKind<WebWidgets.ReferenceInput.Kind>.Instance;
            public static readonly CollectionMetadata PromptCollectionMetadata; // assigned nowhere in the first commit
            public static readonly ExpressionPropertyDescriptor<ReferenceInput> PromptPropertyDescriptor; // assigned nowhere in the first commit
            #region Load from source code

            /// <summary>
            /// It's a nullable int.
            ///
            /// </summary>
            private global::System.Nullable<int> _height;

            /// <summary>
            /// It's a expression.
            ///
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _prompt;
            /// <summary>
            /// Metadata for @Height.
            /// </summary>
            public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata(
                BridaNia.MetaModel.Enumerations.PropertyType.NullableInteger
                , (Func<ReferenceInput, global::System.Nullable<int>>)(obj => obj._height)
                , (Action<ReferenceInput, global::System.Nullable<int>>)((obj, val) => obj._height = val)
            );
            /// <summary>
            /// Metadata for @Prompt.
            /// </summary>
            public static readonly PropertyMetadata PromptPropertyMetadata = new PropertyMetadata(
                BridaNia.MetaModel.Enumerations.PropertyType.Expression
                , typeof(global::ServiceStudio.ExpressionParser.ExpressionElements.StringExpressionElement)
                , (Func<ReferenceInput, ServiceStudio.Expressions.AbstractExpression>)(obj => obj._prompt)
                , (Action<ReferenceInput, ServiceStudio.Expressions.AbstractExpression>)((obj, val) => obj._prompt = val)
            );

            #endregion

            #region Generated code (do not change)

            #region Kind

            /// <summary>
            /// The expandable kinds
            /// </summary>
            public sealed partial class Kind : AbstractReferenceInputKind<ReferenceInput.Kind>
            {
                private static readonly Icon _icon;

                public override string TagName
                {
                    get { return "WebWidgets.ReferenceInput"; }
                }

                public override string DisplayName
                {
                    get { return "Input"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                static Kind()
                {
                    // Loaded once, in the static constructor, and shared by every Kind instance
                    // through the Icon property.
                    _icon = "ServiceStudio.Framework/Images/Input.ico".ToIcon();
                }

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Load and merge both build the instance from an ObjectKey; only
                    // CreateInstanceInParent builds it under a parent.
                    return new ReferenceInput(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceInput(key);
                }

                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    return new ReferenceInput(parent);
                }

                /// <summary>
                /// Retrieves a value indicating whether this object can change the html tag on model.
                /// </summary>
                public override bool CanChangeTagName
                {
                    get { return true; }
                }

                /// <summary>
                /// Retrieves a value indicating whether this instance is a software unit
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                /// <summary>
                /// Retrieves the help identifier for the widget.
                /// </summary>
                public override int HelpId
                {
                    get
                    {
                        // Help lookup key for the widget itself. It is separate from
                        // PropertyHelpId, which is used for the property panel.
                        return 17072;
                    }
                }

                /// <summary>
                /// Retrieves the document name for this object in the help viewer
                /// </summary>
                public override string DocName
                {
                    get { return "Input"; }
                }

                /// <summary>
                /// Retrieves the keywords for the help documentation for this object.
                /// </summary>
                public override string Keywords
                {
                    get
                    {
                        // Comma-separated search terms for help lookup; the text-area terms let
                        // searches for a text area find this Input widget.
                        return "textarea, text area";
                    }
                }

                /// <summary>
                /// Retrieves the software unit class for this object
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.WebWidget;
                    }
                }

                public override int PropertyHelpId => 4024;

                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Yield order is the order the property pairs reach callers. Height and
                        // Prompt are not in this list; every entry comes from AbstractWidget or
                        // AbstractReferenceInput.
                        yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.WidthPropertyDescriptor, AbstractReferenceInput.WidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.MarginLeftPropertyDescriptor, AbstractReferenceInput.MarginLeftPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.MarginTopPropertyDescriptor, AbstractReferenceInput.MarginTopPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.EffectiveWidthPropertyDescriptor, AbstractReferenceInput.EffectiveWidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceInput.EffectiveMarginLeftPropertyMetadata);
                    }
                }

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This widget declares no runtime properties; the result is empty rather
                        // than null.
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The extended-properties collection is the shared one from
                        // AbstractReferenceTopLevelWidgetWithParentEditRecord, not one declared on
                        // this class.
                        yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    }
                }

            }
            #endregion

            #region get_Height

            /// <summary>
            /// Gets the value for the @Height property, Height
            /// </summary>
            public global::System.Nullable<int> Height
            {
                get
                {
                    return _height;
                }
            }

            #endregion
            #region HasHeight

            /// <summary>
            /// Indicates if the property @Height is set.
            /// </summary>
            public bool HasHeight
            {
                // Set means the nullable holds a value; zero still counts as set.
                get { return _height != null; }
            }

            #endregion
            #region SetHeight

            /// <summary>
            /// Sets the value for the property @Height, Height
            /// </summary>
            /// <param name="value">The value to be assigned.</param>
            /// <param name="options">The options for setting the value.</param>
            public void SetHeight(global::System.Nullable<int> value, ObjectSetOptions options = default)
            {
                // A null Nullable<int> is accepted here and leaves the property unset, the same as
                // UnsetHeight. No range check is made, so zero or negative heights pass through.
                SetPropertyValue(ref this._height, value, options);
            }

            #endregion
            #region UnsetHeight

            /// <summary>
            /// Unsets the value of @Height attribute. If the @Height attribute is not set, this does nothing.
            /// </summary>
            /// <param name="options">The options for setting the value.</param>
            public void UnsetHeight(ObjectSetOptions options = default)
            {
                SetPropertyValue(ref this._height, null, options);
            }

            #endregion
            #region get_Prompt

            /// <summary>
            /// Gets the expression for the @Prompt property, a StringExpression
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Prompt
            {
                get
                {
                    return _prompt;
                }
            }

            #endregion
            #region HasPrompt

            /// <summary>
            /// Indicates if the property @Prompt is set.
            /// </summary>
            public bool HasPrompt
            {
                get { return _prompt != null; }
            }

            #endregion
            #region SetPrompt

            /// <summary>
            /// Sets the value for the property @Prompt, Prompt
            /// </summary>
            /// <param name="value">The value to be assigned.</param>
            /// <param name="options">The options for setting the value.</param>
            public void SetPrompt(ServiceStudio.Expressions.AbstractExpression value, ObjectSetOptions options = default)
            {
                // Null is accepted and leaves Prompt unset, so HasPrompt becomes false.
                SetPropertyValue(ref this._prompt, value, options);
            }

            #endregion
            #region UnsetPrompt

            /// <summary>
            /// Unsets the value of @Prompt attribute. If the @Prompt attribute is not set, this does nothing.
            /// </summary>
            /// <param name="options">The options for setting the value.</param>
            public void UnsetPrompt(ObjectSetOptions options = default)
            {
                SetPropertyValue(ref this._prompt, null, options);
            }

            #endregion

            #region CollectionMetadatas

            /// <summary>
            /// The metadata collection for the given element type, on load from source.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatasOnLoadSource<T>()
            {
                // Same type rule as ReferenceInlineExpression, but with the inherited
                // extended-properties metadata.
                if (typeof(T) == typeof(IIntermediateObject))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else if (typeof(T) == typeof(IReferenceElement))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
            }

            /// <summary>
            /// The metadata collection for the given element type, on merge from source.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatasOnMergeSource<T>()
            {
                // Must stay in step with CollectionMetadatasOnLoadSource so that load and merge
                // see the same children.
                if (typeof(T) == typeof(IIntermediateObject))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else if (typeof(T) == typeof(IReferenceElement))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
            }

            #endregion

            #region ScopeCaches

            /// <summary>
            /// The scope cache for this custom view.
            /// </summary>
            private class ReferenceInputScopeCache : AbstractReferenceInputScopeCache
            {
                private ReferenceInput Owner
                {
                    // The cast is valid because the only constructor takes a ReferenceInput.
                    get { return (ReferenceInput)owner; }
                }

                public ReferenceInputScopeCache(ReferenceInput owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Adds no entries of its own; this widget's scope holds only what the base
                    // provides.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The scope entry for this custom view type.
            /// </summary>
            private class ReferenceInputScopeEntry : AbstractReferenceInputScopeEntry
            {
                /// <summary>
                /// The typed owner object.
                /// </summary>
                private ReferenceInput Owner
                {
                    // The cast holds because the constructor only accepts a ReferenceInput as
                    // owner.
                    get { return (ReferenceInput)OwnerObject; }
                }

                /// <summary>
                /// Constructor of Scope entry
                /// </summary>
                /// <param name="parent">Parent ScopeEntry</param>
                /// <param name="context">Context of entry</param>
                /// <param name="owner">Object Owner of this entry</param>
                public ReferenceInputScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceInput owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion

            #endregion
        }
    }
}
