using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ModelFactory=ServiceStudio.Model.API.ModelFactory;
using AjaxRefreshAnimationEffectType=BridaNia.Model.Implementation.Enumerations.AjaxRefreshAnimationEffectType;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
		/// <summary>
		/// This node represents the refresh of a widget or webblock.
		/// </summary>
        public sealed partial class AjaxRefresh : AbstractNode, IAjaxRefreshNode
        {
			private IAjaxRefreshTarget _widgetOrWebBlock;
			private PreviousValue _previousWidgetOrWebBlockValue;
			private AjaxRefreshAnimationEffectType _animationEffect;
			private IEnumerable<PropertyDescriptor> properties;

            #region IFlowNode implementation

			/// <summary>
			/// A sequence of the <see cref="IMetadata">metadata objects</see> on the context of this object.
			/// </summary>
			ISequence<IMetadata> IFlowNode.Metadata
			{
				get
				{
					// The sequence reads Metadata lazily through the lambda, so it reflects the
					// collection at enumeration time.
					return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(
						() => Metadata, c => c);
				}
			}

			/// <summary>
			/// Collection of the <see cref="ITextResource">text resource</see> objects.
			/// </summary>
			IEnumerable<ITextResource> IFlowNode.TextResources
			{
				// With no text resources an empty sequence is returned instead of null.
				get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
			}

			/// <summary>
			/// Creates metadata within the current scope.
			/// </summary>
			/// <typeparam name="T">Type of metadata to create.  The type must be specified explicitly.</typeparam>
			/// <param name="name">The name of the metadata to create.</param>
			/// <param name="managedBy">Value for Managed By description.</param>
			/// <returns>An instance of metadata created.
			/// The type of metadata created depended on the value of <typeparamref name="T"/>.</returns>
			T IFlowNode.CreateMetadata<T>(string name, string managedBy)
			{
				// The new metadata is created under this node; the null argument is passed through
				// to the factory as is.
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}

            /// <summary>
            /// Create or updates the <see cref="ITextResource"/> definition for a
            /// given culture, identifier and text
            /// </summary>
            /// <param name="culture">Culture to write the text for</param>
            /// <param name="id">identifier to store the value</param>
            /// <param name="value">value to store</param>
			void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
			{
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

            /// <summary>
            /// Creates or updates the translation behavior for a given id in the node scope
            /// </summary>
            /// <param name="id">identifier to configure the behavior</param>
            /// <param name="behavior">translation behavior to store</param>
			void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			#endregion

            #region IAjaxRefreshNode implementation

            /// <summary>
            /// Sequence of all the <see cref="IActionConnector">action connectors</see> in this scope.
            /// </summary>
			IEnumerable<IActionConnector> IActionNode.Connectors
			{
                get { return this.Links.OfV1Type<IActionConnector>();}
			}

            /// <summary>
            /// Sequence of all the <see cref="IActionConnector">action connectors</see> that do
            /// target this action node.
            /// </summary>
			IEnumerable<IActionConnector> IActionNode.IncomingConnectors
			{
                get { return InLinks.OfV1Type<IActionConnector>(); }
			}

            /// <summary>
            /// Gets or sets the effect used for animation of the refresh operation. Setting null to remove the transition effect.
            /// </summary>
            BridaNia.Model.Enumerations.AjaxRefreshAnimationEffectType IAjaxRefreshNode.AnimationEffect
            {
				get { return (BridaNia.Model.Enumerations.AjaxRefreshAnimationEffectType)AnimationEffect; }
				set { AnimationEffect = (BridaNia.Model.Implementation.Enumerations.AjaxRefreshAnimationEffectType)value; }
            }

            /// <summary>
            /// Gets the <see cref="IExpression"/> object associated with the row number expression.
            /// </summary>
            IExpression IAjaxRefreshNode.RowNumber
            {
                get { return RowNumber; }
            }

            /// <summary>
            /// Sets a new value for the row number expression.
            /// </summary>
            void IAjaxRefreshNode.SetRowNumber(string value)
            {
                SetRowNumber(value);
            }

            /// <summary>
            /// Gets or sets the target <see cref="IActionNode">action node</see>.
            /// </summary>
            IActionNode IAjaxRefreshNode.Target
            {
                get { return (IActionNode)GetTarget<Links.Sequence>(); }
                // The factory creates a Sequence link from this node only when one is needed;
                // value must be an AbstractNode or the cast throws.
                set { SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value)); }
            }

            /// <summary>
            /// Gets or sets the widget or web block referenced by this object.
            /// </summary>
            BridaNia.Model.IObject IAjaxRefreshNode.WidgetOrWebBlock
            {
                get { return (BridaNia.Model.IObject)WidgetOrWebBlock; }
                // The value is cast to IAjaxRefreshTarget, and TryCast is given the property name
                // for its result on a mismatch.
                set { WidgetOrWebBlock = this.TryCast<Interfaces.IAjaxRefreshTarget>(value, "WidgetOrWebBlock"); }
            }

            #endregion

			public sealed override AbstractNodeKind AbstractNodeKind
			{
				get
				{
					return AbstractNodeKind<Kind>.Instance;
				}
			}

			//
			//  Widget or WebBlock
			//
			private void SetWidgetOrWebBlock(Interfaces.IAjaxRefreshTarget value, SetReason reason)
			{
				// Setting the same target again does nothing, so no undo entry or update event is
				// produced.
				if (_widgetOrWebBlock != value)
				{
					EnterWriteLock();
					try
					{
						Interfaces.IAjaxRefreshTarget old = _widgetOrWebBlock;
						
						// The undo change is recorded before the field is overwritten, so it
						// captures the old value.
						Operations.CreateChangeField(this, _widgetOrWebBlockGetter, _widgetOrWebBlockSetter, WidgetOrWebBlockPropertyDescriptor.PropertyCSharpType);
						_widgetOrWebBlock = value;
						
						if(_widgetOrWebBlock != null)
						{
							// Referer registration moves from the old target to the new one; the
							// new target is added before the old one is removed.
							_widgetOrWebBlock.AsAbstractObject.AddReferer(this);
						}

						if(old != null)
						{
							old.AsAbstractObject.RemoveReferer(this);
						}

						if(value == null)
						{
							// The old name is remembered only when the reference was replaced,
							// e.g. by deleting the target, on a live node; a plain user clear
							// keeps nothing.
							if(reason == SetReason.ReferenceReplaced && !IsZombie)
							{
								IReferedByName referedByName = old;
								// An empty old name gives nothing useful to show or re-resolve, so
								// no previous value is stored.
								if(!referedByName.AsAbstractObject.Name.IsEmpty())
								{
									PreviousWidgetOrWebBlockValue = new PreviousValue(this, referedByName);
								}
							}
						}
						else
						{
							//	Reset the previous value
							PreviousWidgetOrWebBlockValue = null;
						}

						OnPropertyUpdate(WidgetOrWebBlockPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetPreviousWidgetOrWebBlockValue(PreviousValue value, SetReason reason)
			{
				if (_previousWidgetOrWebBlockValue != value)
				{
					EnterWriteLock();
					try
					{
						//
						//	Keep the named reference registration in sync with the previous value
						//
						if(_previousWidgetOrWebBlockValue != null)
						{
							OwnerESpace.UnregisterNamedReference(this, _previousWidgetOrWebBlockValue);
						}
						// The undo change is recorded between the unregister and the register,
						// while the old value is still in the field.
						Operations.CreateChangeField(this, _previousWidgetOrWebBlockValueGetter, _previousWidgetOrWebBlockValueSetter, PreviousWidgetOrWebBlockValuePropertyDescriptor.PropertyCSharpType);
						_previousWidgetOrWebBlockValue = value;
						if(_previousWidgetOrWebBlockValue != null)
						{
							OwnerESpace.RegisterNamedReference(this, _previousWidgetOrWebBlockValue);
						}
						OnPropertyUpdate(PreviousWidgetOrWebBlockValuePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			
			//
			//  Row Number
			//
            private void SetRowNumber(Expressions.AbstractExpression value, SetReason reason)
            {
                if (_rowNumber != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _rowNumberGetter, _rowNumberSetter, RowNumberPropertyDescriptor.PropertyCSharpType);
                        _rowNumber = value;
                        // Some expression values skip the update event, as decided by
                        // SkipPropertyUpdate.
                        if (!SkipPropertyUpdate(value)) OnPropertyUpdate(RowNumberPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

			//
			//  AnimationEffect
			//
			private void SetAnimationEffect(AjaxRefreshAnimationEffectType value, SetReason reason)
			{
				// Assigning the current effect is a no-op, with no undo entry and no event.
				if (_animationEffect != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _animationEffectGetter, _animationEffectSetter, AnimationEffectPropertyDescriptor.PropertyCSharpType);
						_animationEffect = value;
						OnPropertyUpdate(AnimationEffectPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// The <see cref="Interfaces.IAjaxRefreshTarget"/> referenced on this object.
            /// This widget may be null, which means no widget or web block was selected.
			/// </summary>
			public Interfaces.IAjaxRefreshTarget WidgetOrWebBlock
			{
				get
				{
					return _widgetOrWebBlock;
				}
				set
				{
					SetWidgetOrWebBlock(value, SetReason.PropertyChanged);
				}
			}

			public PreviousValue PreviousWidgetOrWebBlockValue
			{
				get
				{
					return _previousWidgetOrWebBlockValue;
				}
				private set
				{
					SetPreviousWidgetOrWebBlockValue(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// A <see cref="AjaxRefreshAnimationEffectType"/> to be used as the animation
			/// effect.
			/// </summary>
			public AjaxRefreshAnimationEffectType AnimationEffect
			{
				get { return _animationEffect; }
				set { SetAnimationEffect(value, SetReason.PropertyChanged); }
			}

            public sealed override string DisplayName
            {
                get
                {
					if(WidgetOrWebBlock != null)
					{
						// Name shown is resolved from the live target first, then from the
						// remembered previous name, and only then from the base.
						return WidgetOrWebBlock.AsAbstractObject.GetDisplayNameUsedInReference(this);
					}
					else if(PreviousWidgetOrWebBlockValue != null)
					{
						return PreviousWidgetOrWebBlockValue.PreviousNameUsedInReference;
					}

					return base.DisplayName;
                }
            }
			#region Visitors

			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    // Only the target property changes the display name, since the remembered name
                    // changes only together with it.
                    yield return WidgetOrWebBlockPropertyDescriptor;
                }
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance: the base properties followed by these four, in this
                    // order.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[]{
                            WidgetOrWebBlockPropertyDescriptor,
                            PreviousWidgetOrWebBlockValuePropertyDescriptor,
                            RowNumberPropertyDescriptor,
                            AnimationEffectPropertyDescriptor
                          }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Names are compared exactly, case-sensitively; unknown names fall through to the
                // base lookup.
                if (name == WidgetOrWebBlockPropertyDescriptor.Name) return WidgetOrWebBlockPropertyDescriptor;
				if (name == PreviousWidgetOrWebBlockValuePropertyDescriptor.Name)
				{
					return PreviousWidgetOrWebBlockValuePropertyDescriptor;
				}
                if (name == RowNumberPropertyDescriptor.Name) return RowNumberPropertyDescriptor;
                if (name == AnimationEffectPropertyDescriptor.Name) return AnimationEffectPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Validates the value assigned to a property or set of properties. 
			/// If the value is not valid, we create a verification message and add it on the addMessage cb
            /// </summary>
            /// <param name="addMessage"></param>
            protected override void ValidateProperties (Action<VerifyMessage> addMessage) 
            {
                base.ValidateProperties(addMessage);
                // A refresh with no widget or web block selected fails the mandatory check; the
                // row number is validated by its own descriptor.
                WidgetOrWebBlockPropertyDescriptor.ValidateMandatory(this, addMessage);
                RowNumberPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion //vistors
        }
    }
}
