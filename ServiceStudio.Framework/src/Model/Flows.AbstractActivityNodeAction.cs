/*
 * Marks an abstract kind of activity action that users can neither see nor delete, and that adds
 * nothing to the property view when it acts as an intermediate object. The kind a subclass
 * supplies feeds both the activity-action kind and the intermediate-object kind.
 */
using BridaNia.ObjectKeys;
using global::ServiceStudio.Hashes;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public abstract partial class AbstractActivityNodeAction: AbstractActivityAction, IIntermediateObjectWithCommands, IIntermediateObject
		{
			/// <summary>
			/// It contributes no properties, whether or not hidden properties are shown.
			/// </summary>
			bool IIntermediateObject.ContributesWithProperties(bool showHiddenProperties)
			{
				return false;
			}

			public abstract AbstractActivityNodeActionKind AbstractActivityNodeActionKind { get; }

			public sealed override AbstractActivityActionKind AbstractActivityActionKind { get { return AbstractActivityNodeActionKind; } }
			
			IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return AbstractActivityNodeActionKind; } }

			/// <summary>
			/// Users can never delete these actions, and they are never shown to users.
			/// </summary>
			public override bool CanBeUserDeleted { get { return false; } }

			public override bool IsUserVisible { get { return false; } }



            // Constructors
            protected AbstractActivityNodeAction(AbstractObject parent)
                : base(parent)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractActivityNodeAction(BridaNia.ObjectKeys.ObjectKey key)
			: base(key)
			{
			}

			protected internal AbstractActivityNodeAction(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
			: base(parent, key)
			{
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
            /// No fields of its own are read here; all of the state comes from the base reader
            /// constructor.
            /// </summary>
            protected AbstractActivityNodeAction(IUndoDeserializer reader)
            : base(reader)
			{
			}
		} // End - partial class AbstractActivityNodeAction
	}
} // End - Namespace: ServiceStudio.Model
