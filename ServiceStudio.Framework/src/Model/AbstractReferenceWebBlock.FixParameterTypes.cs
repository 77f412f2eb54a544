/*
 * Models a reference to a web block and implements the plugin IWebBlock interface. Every UI member
 * of that interface shown here (CSS classes, grid type, widgets, child lookup) throws
 * NotSupportedException. Its working behavior is FixParameterTypes, which changes input parameter
 * types to Text once the block is hidden. The sealed object kind returns the abstract
 * AbstractReferenceWebBlockKind supplied by subclasses, and the nested scope types only expose
 * their owner cast to this class.
 */
#region Using clauses

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Properties;
using ServiceStudio.Model.Interfaces;
using WidgetDescriptor = ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor;
using Model = ServiceStudio.PluginAPI.Model;
using BridaNia.ObjectKeys;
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
	public abstract partial class AbstractReferenceWebBlock : AbstractObject, global::ServiceStudio.PluginAPI.Model.UI.IWebBlock
	{
		#region Protected Class
		protected partial class AbstractReferenceWebBlockScopeCache : AbstractObjectScopeCache
		{
			/// <summary>
			/// Direct casts, so an owner of another type raises InvalidCastException.
			/// </summary>
			private AbstractReferenceWebBlock Owner { get { return ((AbstractReferenceWebBlock)owner); } }
		}

		protected partial class AbstractReferenceWebBlockScopeEntry : AbstractObjectScopeEntry
		{
			private AbstractReferenceWebBlock Owner { get { return ((AbstractReferenceWebBlock)OwnerObject); } }
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Reading this, or any other IWebBlock UI member below, throws NotSupportedException, so
		/// callers holding the object as IWebBlock cannot query its layout.
		/// </summary>
		public IEnumerable<string> ApplicableCssClasses
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public global::ServiceStudio.PluginAPI.Model.UI.GridType GridType
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IWidget> Widgets
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public global::ServiceStudio.PluginAPI.Model.UI.IWidget GetChildAtIndex(Int32 index)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region Refresh State
		#endregion

		#region Public Methods

		/// <summary>
		/// Does nothing while the block is visible; parameter types are only rewritten when
		/// IsHidden is true.
		/// </summary>
		public virtual void FixParameterTypes()
		{
			// If a Block becomes Hidden, the input parameters might have to be fixed. (ST-11292)
			if (IsHidden)
			{
				// Selects input parameters whose Type is null or compound and sets each to Text;
				// for example, a parameter with a null Type becomes Text, while one with a
				// non-compound type keeps it.
				BridaNia.RuntimeCommon.CollectionsExtensions.Apply<Variables.ReferenceSerializableInputParameter>(GetInputParameters().Where<Variables.ReferenceSerializableInputParameter>(p => (p.Type == null) || p.Type.IsCompoundType()), delegate (Variables.ReferenceSerializableInputParameter p)
				{
					// The Text type is resolved from the owning eSpace, so OwnerESpace must be
					// available when a hidden block is fixed.
					p.Type = BasicTypes.GetTextType(OwnerESpace);
				});
			}
		}

		#endregion

		#region ObjectUsages implementation

		#endregion

		#region AbstractObjectKind

		public abstract AbstractReferenceWebBlockKind AbstractReferenceWebBlockKind { get; }

		/// <summary>
		/// Sealed, so subclasses report their kind only through AbstractReferenceWebBlockKind.
		/// </summary>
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

		internal protected AbstractReferenceWebBlock(AbstractObject parent, ObjectKey key) : base(parent, key)
		{
			// The write lock is paired with ExitWriteLock in finally, so it is released even if
			// the guarded block throws.
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}
		#endregion
	}
}
