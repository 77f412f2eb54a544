/*
 * Holds ESpace's private model-upgrade helpers and the private setters behind several of its
 * properties. The helpers each walk part of the module: they check a query argument against a
 * series of rules, spot a LIKE-search parameter, patch combo boxes, convert screen action outputs,
 * clear cross-screen widget references, and remove the feedback message's encode input. Every
 * setter follows the same order: normalize where needed, compare with the field, take the write
 * lock, call Operations.CreateChangeField with the field's getter and setter, assign, raise
 * OnPropertyUpdate, then release the lock in a finally block. The reference setters also keep
 * referer links on the target in step, and record a PreviousValue when a reference is replaced by
 * null. The Previous*Value setters register that value as a named reference on OwnerESpace.
 */
using C5;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Extensions;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Applications;
using BridaNia.ObjectKeys;
using BridaNia.Model.Concurrency;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BuiltinFunctions = ServiceStudio.Scope.BuiltinFunctions;

namespace ServiceStudio.Model
{
	[ChangeTrackingInfo(ChangeTracking.Both, NameChangeTracking.Both, true, false)]
	public sealed partial class ESpace: AbstractObject, IModule, IEspace, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
	{
		
		#region Private Methods
		
		/// <summary>
		/// Runs a series of checks and returns true at the first one that matches; it returns false
		/// only when none match. Helper-variable cases: the argument's value is a referer of the
		/// parameter's parent; it uses a variable named like a source; it calls certain built-ins;
		/// it calls a function under the conditions below; it has unary minus; other RefreshQuery
		/// arguments differ; it uses Text equality; it is a Text &lt;&gt; in a condition; or it has
		/// translatable resources.
		/// </summary>
		private static bool NeedsHelperVariableInUpgrade(IEnumerable<string> sourceNamesInScope, IEnumerable<string> duplicatedParams, Argument arg, Variables.SimpleQueryParameter qp)
		{
			// The argument expression is itself a referer of the query that owns the parameter.
			if (qp.Parent.Referers.Contains(arg.Value))
				return true;

			// Each used variable is reduced to its scope-entry ancestor's name, and the match
			// against source names ignores case. The query is deferred, so it is evaluated again
			// for each source name.
			IEnumerable<string> usedVariablesNames = from entry in arg.Value.GetUsedVariablesScopeEntries() select entry.GetScopeEntryAncestor().Name;
			if (sourceNamesInScope.Any(sourceName => usedVariablesNames.Any(varName => varName.EqualsIgnoreCase(sourceName))))
				return true;

			// One visitor pass collects every element of the argument's expression, and each later
			// check filters that same collection with OfType.
			var ExpressionVisitor = new ExpressionElementEnumeratorVisitor();
			arg.Value.RootExpressionElement.Accept(ExpressionVisitor);
			// A call matches when its display name equals the name of a built-in that is visible
			// in server queries and whose database and in-memory semantics differ.
			if (ExpressionVisitor.OfType<CallFunction>().Select(e=>e.Reference.DisplayValue).Any(fname=>BuiltinFunctions.Functions.Where(builtIn=>builtIn.IsVisibleInServerQueries && !builtIn.DBAndMemSemanticsAreEqual).Select(builtIn=>builtIn.Name).Contains(fname)))
				return true;

			// Any other function call needs a helper when every referer of the parameter is an
			// Argument, or when the parameter's name is among the duplicated parameters.
			if (ExpressionVisitor.OfType<CallFunction>().Any())
			{
				//It's a reference Function in advanced query, needs a helper var
				if (qp.Referers.Where(r => !(r is Argument)).Count() == 0 || duplicatedParams.Contains(qp.Name))
					return true;
			}

			//If is unary "-"
			if (ExpressionVisitor.OfType<UnaryOperation>().Where(op => op.Operator == UnaryOperator.Minus).Any())
				return true;

			// same referer used multiple times
			if (qp.Referers.Any(r => r.GetParent() is Nodes.RefreshQuery && ((Argument) r).Value.GetText() != arg.Value.GetText()))
				return true;

			// Either side being Text is enough: for example, `Name = "x"` matches, while an
			// integer equality does not.
			if (ExpressionVisitor.OfType<BinaryOperation>().Any(binOp => binOp.Operator.IsOneOf(BinaryOperator.Eq, BinaryOperator.NEq) &&
			                                                             (binOp.LeftSide.Type.Type.IsText() || binOp.RightSide.Type.Type.IsText())))
				return true;

			// Declared as null first so the lambda can call itself by name for its recursion.
			Func<ExpressionElement, bool> CheckInequality = null;
			CheckInequality = element => 
				{
					// Depth-first search that is true when any <> node has, on either side, a
					// reference whose target is the argument's parameter. Otherwise it recurses
					// into the child elements.
					if ((element as BinaryOperation)?.Operator == BinaryOperator.NEq)
					{
						if ((((BinaryOperation)element).LeftSide is ReferenceExpressionElement && ((ReferenceExpressionElement)((BinaryOperation)element).LeftSide).ReferedObject == arg.Parameter) ||
							(((BinaryOperation)element).RightSide is ReferenceExpressionElement && ((ReferenceExpressionElement)((BinaryOperation)element).RightSide).ReferedObject == arg.Parameter))
							return true;
					}
					return element.ChildElements.Any(CheckInequality);
				};
			// Applies only to Text arguments. It looks at the Condition of each QueryCondition
			// that refers to the query parameter.
			if (arg.Type.UnderlyingType == TypeKind.Text && (
				from referer in qp.Referers.Where(referer => referer.GetParent() is QueryCondition)
				select ((QueryCondition)referer.GetParent()).Condition).Any(cond => CheckInequality(cond.RootExpressionElement)))
				return true;
			
			// Arguments with any text resource marked for translation also get a helper.
			if (arg.TextResources != null && arg.TextResources.Resources.Any(tr => tr.TranslationBehavior == TranslationBehavior.Translate))
				return true;
			
			return false;
		}

		/// <summary>
		/// Any element that is not a TextLiteral yields null, so the comparison is false.
		/// </summary>
		private static bool IsTextLiteral(ExpressionElement elem, string value)
		{
			return (elem as TextLiteral)?.Value == value;
		}

		/// <summary>
		/// An expression overload that returns null for a null expression, then inspects its root
		/// element.
		/// </summary>
		private static Variables.SimpleQueryParameter GetLikeSearchConditionParameter(AbstractExpression exp)
		{
			if (exp == null)
				return null;
			return GetLikeSearchConditionParameter(exp.RootExpressionElement);
		}

		/// <summary>
		/// Recognizes `x LIKE "%" + P + "%"`, which is parsed as ((`"%"` + P) + `"%"`), and returns
		/// P when it is a simple query parameter. For And, both sides must give the same parameter:
		/// `a LIKE "%"+P+"%" and b LIKE "%"+P+"%"` gives P, but P on one side and Q on the other
		/// gives null. Any other operator gives null.
		/// </summary>
		private static Variables.SimpleQueryParameter GetLikeSearchConditionParameter(ExpressionElement elem)
		{
			var op = elem as BinaryOperation;
			if (op == null)
				return null;

			if (op.Operator == BinaryOperator.Like) //x LIKE "%" + A + "%"
			{
				{
					// The outer Plus must end with the `"%"` literal on its right.
					var r = op.RightSide as BinaryOperation;
					if (r != null && r.Operator == BinaryOperator.Plus && IsTextLiteral(r.RightSide, "%"))
					{
						// The inner Plus must start with `"%"` on its left, leaving the searched
						// operand on its right.
						var l = r.LeftSide as BinaryOperation;
						if (l != null && l.Operator == BinaryOperator.Plus && IsTextLiteral(l.LeftSide, "%"))
						{
							// Only a bare identifier qualifies. If it refers to something other
							// than a simple query parameter, the `as` cast returns null.
							var p = l.RightSide as Identifier;
							if (p != null)
							{
								return p.ReferedObject as Variables.SimpleQueryParameter;
							}
						}
					}
				}
			}
			else if (op.Operator == BinaryOperator.And)
			{
				var lp = GetLikeSearchConditionParameter(op.LeftSide);
				if (lp == null)
					return null;
				var rp = GetLikeSearchConditionParameter(op.RightSide);
				if (rp == null || rp != lp)
					return null;
				return rp;
			}

			return null;
		}

		/// <summary>
		/// Only combo boxes with a source attribute parent are patched. If such a box is bound to a
		/// record list, its parent type is an entity, and it has no source attribute, the entity's
		/// label attribute becomes the source attribute. If an identifier attribute is set, the
		/// identifier's parent is copied from the source attribute parent.
		/// </summary>
		private static void UpgradeComboBoxIdentifierAttributeParent(ESpace eSpace)
		{
			foreach (WebWidgets.ComboBox comboBox in eSpace.GetAllChildrenOfType<WebWidgets.ComboBox>())
			{
				if (comboBox.SourceAttributeParent != null)
				{
					if (comboBox.SourceRecordList != null)
					{
						if (comboBox.SourceAttributeParent.AttributeType is AbstractEntity && comboBox.SourceAttribute == null)
						{
							comboBox.SourceAttribute = ((AbstractEntity)comboBox.SourceAttributeParent.AttributeType).GetLabel();
						}
					}
					
					if (comboBox.SourceIdentifierAttribute != null)
					{
						comboBox.SourceIdentifierAttributeParent = comboBox.SourceAttributeParent;
					}
				}

				// Record properties are recalculated for every combo box, including those that
				// were not patched.
				comboBox.CalculateRecordProperties();
			}
		}

		/// <summary>
		/// Each web screen action's output parameters are converted to the local variable kind. The
		/// loop works on an array copy of the outputs while each one is converted.
		/// </summary>
		private static void ConvertScreenActionsOutputsToVariables(ESpace eSpace)
		{
			foreach (Flows.WebScreenAction screenAction in eSpace.GetAllChildrenOfType<Flows.WebScreenAction>())
			{
				screenAction.OutputParameters.ToArray().Apply(op => op.ConvertTo(Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance));
			}
		}
		
		/// <summary>
		/// Applies to custom properties whose value and parent are both widgets. Each widget's
		/// nearest web content node ancestor is found. When the two nodes differ, the property's
		/// reference to the value widget is replaced with null. When both are null they count as
		/// equal, and the reference is kept.
		/// </summary>
		private static void CleanInvalidWidgetUsages(ESpace eSpace)
		{
			eSpace.GetAllChildrenOfType<CustomProperty>().Apply(prop =>
				{
					var propertyValue = prop.Value as IWidget;
					var propertyParent = prop.Parent as IWidget;
					if (propertyValue != null && propertyParent != null)
					{
						//They should be on the same screen
						var valueScreen = propertyValue.AsAbstractObject.FindParent<Nodes.AbstractWebContentNode>();
						var parentScreen = propertyParent.AsAbstractObject.FindParent<Nodes.AbstractWebContentNode>();
						
						if (valueScreen != parentScreen)
						{
							((IReferer)prop).ReplaceReferences(propertyValue.AsAbstractObject, null);
						}
					}
				});
		}

		/// <summary>
		/// Returns quietly at each missing step: a content module, no RichWidgets reference, no
		/// feedback message action, or no encode input. SingleOrDefault throws if more than one
		/// item matches.
		/// </summary>
		private static void RevertUpgradeFeedbackMessageReferenceAndUsages(ESpace eSpace)
		{
			if (Constants.IsContentESpace(eSpace.Key))
				return;

			Reference richWidgetsReference = eSpace.References.SingleOrDefault(r => r.ReferenceKey == Constants.RichWidgetsESpaceKey);
			if (richWidgetsReference == null)
				return;

			ReferenceAction feedbackMessageReferenceAction = richWidgetsReference.ReferenceActions.SingleOrDefault(ra => ra.OriginalKey == FeedbackMessageKey);
			if (feedbackMessageReferenceAction == null)
				return;

			Variables.ReferenceGenericInputParameter encodeInputParameter = feedbackMessageReferenceAction.InputParameters.SingleOrDefault(i => i.OriginalKey == EncodeInputKey);
			if (encodeInputParameter != null)
			{
				// Each execute action that calls the feedback message has its encode argument
				// folded into the message, and then that argument is deleted.
				feedbackMessageReferenceAction.Referers.OfType<Nodes.AbstractExecuteAction>().Apply(executeAction =>
					{
						Argument message = executeAction.Arguments.SingleOrDefault(a =>
							{
								var p = a.Parameter as Variables.ReferenceGenericInputParameter;
								return p != null && p.OriginalKey == MessageInputKey;
							});
						Argument encodeHTML = executeAction.Arguments.SingleOrDefault(a =>
							{
								var p = a.Parameter as Variables.ReferenceGenericInputParameter;
								return p != null && p.OriginalKey == EncodeInputKey;
							});
						// Only a literal true triggers wrapping; a non-literal or false value
						// leaves the message as is. For example, message `Msg` with encode True
						// becomes `EncodeHtml(Msg)`.
						if (encodeHTML.Value.AsBooleanLiteral().GetValueOrDefault())
						{
							message.SetValue("EncodeHtml(" + message.Value.DisplayName + ")");
						}

						encodeHTML.Delete();
					});

				// The parameter is deleted after all the arguments that used it are gone.
				// Signature hashes are then regenerated because the action's inputs changed.
				encodeInputParameter.Delete();
				eSpace.RegenerateAllReferenceElementsSignatureHashes();
			}
		}
		
		#endregion

		#region AbstractObject Overrides
		
		/// <summary>
		/// Returns the single shared kind instance for ESpace's Kind.
		/// </summary>
		public sealed override AbstractObjectKind AbstractObjectKind
		{
			get
			{
				return AbstractObjectKind<Kind>.Instance;
			}
		}
		
		#endregion

		#region Properties
		
		#region Name
		
		/// <summary>
		/// Names are cleaned of new lines, and on user-driven changes are made unique by NameClash
		/// before the equality check.
		/// </summary>
		private void SetName(string value, SetReason reason)
		{
			// Empty values are fixed up and new lines are removed before any comparison, so the
			// check below works on the cleaned value.
			value = value.FixEmptyStringAndRemoveNewLines();
			// Only user edits pass through NameClash. Other set reasons store the cleaned value
			// without making it unique.
			if (reason == SetReason.PropertyChanged)
				value = NameClash(this, value);
			if (_name != value)
			{
				EnterWriteLock();
				try
				{
					// The before-change callback can be switched off for the whole module through
					// OwnerESpace.SkipOnBeforeNameChange.
					if (!OwnerESpace.SkipOnBeforeNameChange)
					{
						CallOnBeforeNameChange(Name, value, reason);
					}
					
					// This is called before the assignment, while the field still holds the old
					// value.
					Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					
					OnPropertyUpdate(NamePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		
		#endregion

		#region Description
		
		/// <summary>
		/// New lines are normalized here rather than removed, so multi-line descriptions keep their
		/// line breaks.
		/// </summary>
		private void SetDescription(string value, SetReason reason)
		{
			value = value.FixEmptyStringAndNormalizeNewLines();
			if (_description != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
					_description = value;
					
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		
		#endregion

		#region DBMS
		
		/// <summary>
		/// Plain value setter: an unchanged value records nothing and raises no update.
		/// </summary>
		private void SetDBMS(DBMSType value, SetReason reason)
		{
			if (_dbms != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _dbmsGetter, _dbmsSetter, DBMSPropertyDescriptor.PropertyCSharpType);
					_dbms = value;
					
					OnPropertyUpdate(DBMSPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region IsUserProvider
		
		/// <summary>
		/// Same guarded pattern as the other value setters, for a bool field.
		/// </summary>
		private void SetIsUserProvider(bool value, SetReason reason)
		{
			if (_isUserProvider != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _isUserProviderGetter, _isUserProviderSetter, IsUserProviderPropertyDescriptor.PropertyCSharpType);
					_isUserProvider = value;
					
					OnPropertyUpdate(IsUserProviderPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		
		#endregion

		#region UserProviderESpaceName
		
		/// <summary>
		/// The value is cleaned the same way as Name before comparison, but no uniqueness check is
		/// made.
		/// </summary>
		private void SetUserProviderESpaceName(string value, SetReason reason)
		{
			value = value.FixEmptyStringAndRemoveNewLines();
			if (_userProviderESpaceName != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _userProviderESpaceNameGetter, _userProviderESpaceNameSetter, UserProviderESpaceNamePropertyDescriptor.PropertyCSharpType);
					_userProviderESpaceName = value;
					
					OnPropertyUpdate(UserProviderESpaceNamePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		
		#endregion

		#region UserProviderESpaceKey
		
		/// <summary>
		/// The key is compared with `!=`, so the outcome depends on ObjectKey's equality operator.
		/// </summary>
		private void SetUserProviderESpaceKey(ObjectKey value, SetReason reason)
		{
			if (_userProviderESpaceKey != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _userProviderESpaceKeyGetter, _userProviderESpaceKeySetter, UserProviderESpaceKeyPropertyDescriptor.PropertyCSharpType);
					_userProviderESpaceKey = value;
					
					OnPropertyUpdate(UserProviderESpaceKeyPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		
		#endregion
		
		#region UsesLicensedCache
		
		/// <summary>
		/// Same guarded pattern as the other value setters.
		/// </summary>
		private void SetUsesLicensedCache(bool value, SetReason reason)
		{
			if (_usesLicensedCache != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _usesLicensedCacheGetter, _usesLicensedCacheSetter, UsesLicensedCachePropertyDescriptor.PropertyCSharpType);
					_usesLicensedCache = value;
					
					OnPropertyUpdate(UsesLicensedCachePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region Image
		
		/// <summary>
		/// Arrays are compared by reference, so a new array with identical bytes still records a
		/// change and raises an update.
		/// </summary>
		private void SetImage(byte[] value, SetReason reason)
		{
			if (_image != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
					_image = value;
					
					OnPropertyUpdate(ImagePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region DefaultTheme

		/// <summary>
		/// The new theme gets this module as a referer before the old theme drops it. A non-null
		/// value clears any saved previous value. A null set with reason ReferenceReplaced, on a
		/// module that is not a zombie, saves the old theme as a PreviousValue. For example, when
		/// the referenced theme is replaced by null, the old theme is kept in
		/// PreviousDefaultThemeValue.
		/// </summary>
		private void SetDefaultTheme(AbstractTheme value, SetReason reason)
		{
			if (_defaultTheme != value)
			{
				EnterWriteLock();
				try
				{
					// The old value is kept so its referer link can be removed, and so it can be
					// saved as the previous value.
					var oldValue = _defaultTheme;


					Operations.CreateChangeField(this, _defaultThemeGetter, _defaultThemeSetter, DefaultThemePropertyDescriptor.PropertyCSharpType);

					_defaultTheme = value;


					// Register reference to item (can be null)
					if (_defaultTheme != null)
					{
						_defaultTheme.AddReferer(this);
					}

					if (oldValue != null)
					{
						oldValue.RemoveReferer(this);
					}

					if (value != null)
					{
						PreviousDefaultThemeValue = null;
					}
					else if (reason == SetReason.ReferenceReplaced)
					{
						if (!IsZombie)
						{
							PreviousDefaultThemeValue = new PreviousValue(this, oldValue);
						}
					}
					
					OnPropertyUpdate(DefaultThemePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region PreviousDefaultThemeValue

		/// <summary>
		/// The old named reference is unregistered before the change is recorded, and the new one
		/// is registered after the assignment. This keeps OwnerESpace's registry matched to the
		/// field.
		/// </summary>
		private void SetPreviousDefaultThemeValue(PreviousValue value, SetReason reason)
		{
			if (_previousDefaultThemeValue != value)
			{
				EnterWriteLock();
				try
				{
					if (_previousDefaultThemeValue != null)
					{
						OwnerESpace.UnregisterNamedReference(this, _previousDefaultThemeValue);
					}

					Operations.CreateChangeField(this, _previousDefaultThemeValueGetter, _previousDefaultThemeValueSetter, PreviousDefaultThemeValuePropertyDescriptor.PropertyCSharpType);
					_previousDefaultThemeValue = value;
					
					// Register reference to item (can be null)
					if (_previousDefaultThemeValue != null)
					{
						OwnerESpace.RegisterNamedReference(this, _previousDefaultThemeValue);
					}
					
					OnPropertyUpdate(PreviousDefaultThemeValuePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region DefaultThemeNewRuntime

		/// <summary>
		/// Follows the same referer and previous-value rules as SetDefaultTheme, for the
		/// new-runtime theme type.
		/// </summary>
		private void SetDefaultThemeNewRuntime(NewRuntime.AbstractTheme value, SetReason reason)
		{
			if (_defaultThemeNewRuntime != value)
			{
				EnterWriteLock();
				try
				{
					var oldValue = _defaultThemeNewRuntime;


					Operations.CreateChangeField(this, _defaultThemeNewRuntimeGetter, _defaultThemeNewRuntimeSetter, DefaultThemeNewRuntimePropertyDescriptor.PropertyCSharpType);

					_defaultThemeNewRuntime = value;


					// Register reference to item (can be null)
					if (_defaultThemeNewRuntime != null)
					{
						_defaultThemeNewRuntime.AddReferer(this);
					}

					if (oldValue != null)
					{
						oldValue.RemoveReferer(this);
					}

					if (value != null)
					{
						PreviousDefaultThemeNewRuntimeValue = null;
					}
					else if (reason == SetReason.ReferenceReplaced)
					{
						if (!IsZombie)
						{
							PreviousDefaultThemeNewRuntimeValue = new PreviousValue(this, oldValue);
						}
					}
					
					OnPropertyUpdate(DefaultThemeNewRuntimePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region PreviousDefaultThemeNewRuntimeValue

		/// <summary>
		/// Keeps OwnerESpace's named-reference registry in step with the new-runtime previous theme
		/// value, in the same order as SetPreviousDefaultThemeValue.
		/// </summary>
		private void SetPreviousDefaultThemeNewRuntimeValue(PreviousValue value, SetReason reason)
		{
			if (_previousDefaultThemeNewRuntimeValue != value)
			{
				EnterWriteLock();
				try
				{
					if (_previousDefaultThemeNewRuntimeValue != null)
					{
						OwnerESpace.UnregisterNamedReference(this, _previousDefaultThemeNewRuntimeValue);
					}

					Operations.CreateChangeField(this, _previousDefaultThemeNewRuntimeValueGetter, _previousDefaultThemeNewRuntimeValueSetter, PreviousDefaultThemeNewRuntimeValuePropertyDescriptor.PropertyCSharpType);
					_previousDefaultThemeNewRuntimeValue = value;
					
					// Register reference to item (can be null)
					if (_previousDefaultThemeNewRuntimeValue != null)
					{
						OwnerESpace.RegisterNamedReference(this, _previousDefaultThemeNewRuntimeValue);
					}
					
					OnPropertyUpdate(PreviousDefaultThemeNewRuntimeValuePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region JQueryVersion

		/// <summary>
		/// Guarded value setter for the jQuery version.
		/// </summary>
		private void SetJQueryVersion(JQueryVersion value, SetReason reason)
		{
			if (_jQueryVersion != value)
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _jQueryVersionGetter, _jQueryVersionSetter, JQueryVersionPropertyDescriptor.PropertyCSharpType);
					_jQueryVersion = value;
					
					OnPropertyUpdate(JQueryVersionPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region DefaultScreen

		/// <summary>
		/// The referer links go through AsAbstractObject because the field is typed by an
		/// interface. Otherwise it follows the same previous-value rules as the theme setters.
		/// </summary>
		private void SetDefaultScreen(IWebDestinationWithUrl value, SetReason reason)
		{
			if (_defaultScreen != value)
			{
				EnterWriteLock();
				try
				{
					var oldValue = _defaultScreen;


					Operations.CreateChangeField(this, _defaultScreenGetter, _defaultScreenSetter, DefaultScreenPropertyDescriptor.PropertyCSharpType);

					_defaultScreen = value;


					// Register reference to item (can be null)
					if (_defaultScreen != null)
					{
						_defaultScreen.AsAbstractObject.AddReferer(this);
					}

					if (oldValue != null)
					{
						oldValue.AsAbstractObject.RemoveReferer(this);
					}

					if (value != null)
					{
						PreviousDefaultScreenValue = null;
					}
					else if (reason == SetReason.ReferenceReplaced)
					{
						if (!IsZombie)
						{
							PreviousDefaultScreenValue = new PreviousValue(this, oldValue);
						}
					}
					
					OnPropertyUpdate(DefaultScreenPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		#region PreviousDefaultScreenValue

		/// <summary>
		/// Same unregister, record, assign and register order as the other previous-value setters.
		/// </summary>
		private void SetPreviousDefaultScreenValue(PreviousValue value, SetReason reason)
		{
			if (_previousDefaultScreenValue != value)
			{
				EnterWriteLock();
				try
				{
					if (_previousDefaultScreenValue != null)
					{
						OwnerESpace.UnregisterNamedReference(this, _previousDefaultScreenValue);
					}

					Operations.CreateChangeField(this, _previousDefaultScreenValueGetter, _previousDefaultScreenValueSetter, PreviousDefaultScreenValuePropertyDescriptor.PropertyCSharpType);
					_previousDefaultScreenValue = value;
					
					// Register reference to item (can be null)
					if (_previousDefaultScreenValue != null)
					{
						OwnerESpace.RegisterNamedReference(this, _previousDefaultScreenValue);
					}
					
					OnPropertyUpdate(PreviousDefaultScreenValuePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion
		
		#endregion
	}
}
