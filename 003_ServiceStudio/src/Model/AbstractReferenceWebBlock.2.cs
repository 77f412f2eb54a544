#region Using clauses

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Attributes;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using PluginScope = ServiceStudio.PluginAPI.Scope;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Properties;
using ServiceStudio.Model.Interfaces;
using WidgetDescriptor = ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor;
using Model = ServiceStudio.PluginAPI.Model;
using ServiceStudio.Variables;
using BridaNia.ObjectKeys;
using StringExtensions = BridaNia.RuntimeCommon.StringExtensions;
using System.Linq.Expressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Concurrency;

#endregion

namespace ServiceStudio.Model
{
	/// <summary>
	/// A widget block reference to another one
	/// </summary>
	public abstract partial class AbstractReferenceWebBlock : AbstractObject, Model.UI.IWebBlock
	{
		#region Protected Class
		/// <summary>
		/// Adds no scope entries beyond the base object's entries.
		/// </summary>
		protected partial class AbstractReferenceWebBlockScopeCache : AbstractObjectScopeCache
		{
			private AbstractReferenceWebBlock Owner { get { return ((AbstractReferenceWebBlock)owner); } }

			public AbstractReferenceWebBlockScopeCache(AbstractReferenceWebBlock owner) : base(owner)
			{
			}

			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		protected partial class AbstractReferenceWebBlockScopeEntry : AbstractObjectScopeEntry
		{
			private AbstractReferenceWebBlock Owner { get { return ((AbstractReferenceWebBlock)OwnerObject); } }

			public AbstractReferenceWebBlockScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceWebBlock owner)
				: base(parent, context, owner)
			{
			}
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the resolved value of the theme in the container of this block, falling back to the
		/// default theme of the owner. Can be null if there is no theme set.
		/// </summary>
		public Model.UI.ITheme ThemeBeingUsed
		{
			// The parent's theme wins when the parent is a web flow with a theme set. Otherwise
			// the owner module's effective default theme is used, and the result may be null.
			get
			{
				IWebFlow webFlow = GetParent() as IWebFlow;
				EspaceReference owner = OwnerESpace;

				// OwnerESpace is dereferenced without a null check when the fallback is needed.
				return (Model.UI.ITheme)(webFlow?.Theme ?? owner.EffectiveDefaultTheme);
			}
		}

		public IEnumerable<string> ApplicableCssClasses
		{
			get
			{
				// This interface member and the ones below are not supported on a referenced
				// block. Each throws NotSupportedException, including the explicit Name and
				// StyleSheet accessors, so callers through Model.UI.IWebBlock must not rely on
				// them.
				throw new NotSupportedException();
			}
		}

		public Model.UI.GridType GridType
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		string Model.UI.IContentNode.StyleSheet
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		string Model.IModelObjectWithName.Name
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public IEnumerable<Model.UI.IWidget> Widgets
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		Model.UI.ICustomWidget Model.UI.IObjectWithWidgets.CreateWidget(PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
		{
			throw new NotSupportedException();
		}

		WidgetType Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
		{
			throw new NotSupportedException();
		}

		public Model.UI.IWidget GetChildAtIndex(Int32 index)
		{
			throw new NotSupportedException();
		}

		public Model.IInputParameter CreateInputParameter(String name, Model.IType type, Boolean isMandatory)
		{
			throw new NotSupportedException();
		}

		public bool IsOrIsInside<T>() where T : Model.IModelObject
		{
			throw new NotSupportedException();
		}

		public bool IsOrIsInsideObjectWithDescriptor<T>() where T : PluginAPI.Descriptors.ICustomObjectDescriptor
		{
			throw new NotSupportedException();
		}

		public bool IsInsideObjectWithDescriptor<T>() where T : PluginAPI.Descriptors.ICustomObjectDescriptor
		{
			throw new NotSupportedException();
		}

		public void ForceValidate()
		{
			throw new NotSupportedException();
		}

		#endregion

		#region Refresh State
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			// Base state is refreshed first, so IsHidden and the input parameters are current
			// before their types are corrected.
			base.RefreshState(reason, wasSet, additionalDataGetter);

			FixParameterTypes();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Rule kept only while the block is hidden: no input parameter may have a null or compound
		/// type. Each such parameter is reset to the owner module's Text type. Visible blocks are
		/// left untouched, and an empty parameter list does nothing.
		/// </summary>
		public virtual void FixParameterTypes()
		{
			// If a Block becomes Hidden, the input parameters might have to be fixed. (ST-11292)
			if (IsHidden)
			{
				// Only parameters of type ReferenceSerializableInputParameter are considered.
				// Parameters that already have a basic type keep it.
				BridaNia.RuntimeCommon.CollectionsExtensions.Apply<Variables.ReferenceSerializableInputParameter>(GetInputParameters().Where<Variables.ReferenceSerializableInputParameter>(p => (p.Type == null) || p.Type.IsCompoundType()), delegate (Variables.ReferenceSerializableInputParameter p)
				{
					p.Type = BasicTypes.GetTextType(OwnerESpace);
				});
			}
		}

		#endregion

		#region ObjectUsages implementation

		#endregion

		#region AbstractObjectKind

		public sealed override AbstractObjectKind AbstractObjectKind
		{
			get { return AbstractReferenceWebBlockKind; }
		}

		#endregion

		#region static constructor

		static AbstractReferenceWebBlock()
		{
		}

		#endregion

		#region Constructor

		protected AbstractReferenceWebBlock(AbstractObject parent) : base(parent)
		{
			// The write lock is held for construction and always released in finally.
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Creates the object's reference by the Awake process
		/// <para>In the Awake case, it is only created the identifier</para>
		/// </summary>
		/// <param name="key">The object's key</param>
		protected AbstractReferenceWebBlock(ObjectKey key) : base(key)
		{
		}

		internal protected AbstractReferenceWebBlock(AbstractObject parent, ObjectKey key) : base(parent, key)
		{
			// Same locking pattern as the parent-only constructor. The lock is taken and always
			// released in finally.
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}

        protected AbstractReferenceWebBlock(IUndoDeserializer reader) : base(reader)
        {
        }
		#endregion
	}
}
