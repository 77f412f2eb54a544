/*
 * Provides two top-level scope caches for a content node: one that includes visible preparation
 * nodes, and the base one without them. The first is built on first request and kept until the
 * base class invalidates its extra caches. The node also keeps a widget-count generation counter,
 * and each increase of that counter records an undo entry. The IObjectWithPreparation members
 * throw whenever they are reached on this node.
 */
using System;
using System.Drawing.Drawing2D;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using MIK=BridaNia.Model.Implementation.Keys;
using MIT=BridaNia.Model.Types;
using MIP=BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public abstract partial class AbstractContentNode
		{
			private long widgetCountGeneration;
			private ServiceStudio.Scope.ScopeCacheWithVisiblePreparationNodes topLevelScopeEntriesCacheWithVisiblePreparationNodes;
			internal override ScopeCache GetTopLevelScopeEntriesCache(
				AbstractObject context,
				PropertyDescriptor property)
			{
				// The cache is created on first use and then reused. Neither context nor property
				// affects which cache is returned.
				if (topLevelScopeEntriesCacheWithVisiblePreparationNodes == null)
					topLevelScopeEntriesCacheWithVisiblePreparationNodes =
						new ServiceStudio.Scope.ScopeCacheWithVisiblePreparationNodes(this);
				return topLevelScopeEntriesCacheWithVisiblePreparationNodes;
			}

			public virtual ScopeCache GetTopLevelScopeEntriesCacheWithoutPreparationNodes(AbstractObject context)
			{
				// Passes a null property to the base lookup. This yields the base cache rather
				// than the field kept in this class.
				return base.GetTopLevelScopeEntriesCache(context, null);
			}

			protected override void InvalidateExtraTopLevelScopeEntriesCaches()
			{
				base.InvalidateExtraTopLevelScopeEntriesCaches();
				// Clearing the field makes the next GetTopLevelScopeEntriesCache call build a
				// fresh cache that includes preparation nodes.
				topLevelScopeEntriesCacheWithVisiblePreparationNodes = null;
			}

			/// <summary>
			/// Content nodes expose no preparation flow, so reading or creating one through the
			/// interface throws InvalidOperationException.
			/// </summary>
			IPreparationFlow Interfaces.IObjectWithPreparation.Preparation =>
				throw new InvalidOperationException();
			void Interfaces.IObjectWithPreparation.CreatePreparation() =>
				throw new InvalidOperationException();

			public long WidgetCountGeneration => widgetCountGeneration;

			public void IncreaseWidgetCountGeneration()
			{
				// Records an invalidate-cache undo entry before the counter changes. The recorded
				// action calls this method again instead of restoring an old value.
				Undo.Operations.CreateInvalidateCache(this,
					Undo.Operations.CacheType.WidgetCountGeneration,
					obj => obj.IncreaseWidgetCountGeneration());
				// The generation only grows, for example from 4 to 5, and is never set back.
				widgetCountGeneration++;
			}

			Interfaces.IServerContentNodeKind Interfaces.IServerContentNode.ServerContentNodeKind => AbstractContentNodeKind;
			Interfaces.ICommonContentNodeKind Interfaces.IContentNode.CommonContentNodeKind => AbstractContentNodeKind;
		}
	}
}
