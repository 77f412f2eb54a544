/*
 * Three partial pieces of tutorial widget classes. Link re-yields the base serialized collection
 * metadata, while List and ListItem verify updates by handing their child collection to
 * Diff.VerifyMergeDemand before running the base verification.
 */
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using C5;

using BridaNia.ObjectKeys;

using ServiceStudio.Model;

namespace ServiceStudio.Model
{
	public static partial class TutorialWidgets 
	{
		public sealed partial class Link	: AbstractLink
		{
			public IEnumerable<CollectionMetadata> SerializedCollectionMetadata {
				get {
					// The base sequence is read lazily, only as the caller iterates.
					foreach (CollectionMetadata collection in Base_SerializedCollectionMetadata)
						yield return collection;
					
					yield break;
				}
			}
		}
	
			
		public sealed partial class List	: AbstractTopLevelWidget, IHtmlElementWidget
		{
			public void VerifyUpdated(Dictionary<AbstractObject, List<ObjectFingerprint>> verifyDemand)
			{
				// The getter and setter lambdas let the helper read or replace the _items field on
				// a given List, and each item's FromSystemStructure flag is passed as a selector.
				Diff.VerifyMergeDemand<TutorialWidgets.ListItem>(_items, verifyDemand, (x) => x.FromSystemStructure, obj => obj._items, (obj, val) => obj._items = val);
				Base_VerifyUpdated(verifyDemand);
			}
		}
		
		public sealed partial class ListItem	: AbstractTutorialWidget, IHtmlElementWidget, ITopLevelTutorialWidgetParent
		{
			public void VerifyUpdated(Dictionary<AbstractObject, List<ObjectFingerprint>> verifyDemand)
			{
				// The same pattern applies to _childWidgets, typed as top-level widgets.
				Diff.VerifyMergeDemand<TutorialWidgets.AbstractTopLevelWidget>(_childWidgets, verifyDemand, (x) => x.FromSystemStructure, obj => obj._childWidgets, (obj, val) => obj._childWidgets = val);
				Base_VerifyUpdated(verifyDemand);
			}
		}
	}
}
