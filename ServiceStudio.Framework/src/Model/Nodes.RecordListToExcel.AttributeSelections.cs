/*
 * Manages the attribute selections and metadata children of a RecordListToExcel node, and maps
 * between an attribute's Name and its column display name. The add methods first pass the current
 * collection through Collections.Initialize with this node and that collection's metadata, then
 * add to what comes back. The remove methods act on the stored collection directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.Encryption;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Properties;
using global::ServiceStudio.Scope;
using ServiceStudio.Expressions;
using BridaNia.Internal.Db;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
namespace ServiceStudio.Model
	{
		public static partial class Nodes
			{
					// IRecordListToExcelNode methods
					partial class RecordListToExcel
						{
							public bool IsAlreadyListed(RecordAttributeReference possibleAttribute)
								{
									// A candidate counts as listed only when its field and its
									// parent field both match the same selection. The casts make
									// each == compare the values as AbstractAttribute and
									// AbstractObject.
									return this.AttributeSelection.Any(attr => ((AbstractAttribute)attr.Attribute == (AbstractAttribute)possibleAttribute.Field && (AbstractObject)attr.AttributeParent == (AbstractObject)possibleAttribute.ParentField));
								}

							public void AddAttributeSelections(RecordListToExcelAttribute child)
								{
									this.AttributeSelection = Collections.Initialize<RecordListToExcelAttribute>(AttributeSelection, this, Nodes.RecordListToExcel.AttributeSelectionCollectionMetadata);
									this.AttributeSelection.Add(child).AndCheckResult();
								}

							public void RemoveAttributeSelections(RecordListToExcelAttribute child)
								{
									this.AttributeSelection.Remove(child).AndCheckResult();
								}

							public void AddMetadata(AbstractMetadata child)
								{
									this.Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, Nodes.RecordListToExcel.MetadataCollectionMetadata);
									this.Metadata.Add(child).AndCheckResult();
								}

							public void RemoveMetadata(int indexInParent)
								{
									// Removal is by position rather than by item, and its outcome
									// is not passed to AndCheckResult as the other add and remove
									// calls are.
									this.Metadata.RemoveAt(indexInParent);
								}

							/// <summary>
							/// Looks up a column by its attribute's Name and returns its display
							/// name. If no column matches, the result is null.
							/// </summary>
							public string GetAttributeDisplayName(string attribute)
								{
									// The null-conditional on Attribute skips selections that have
									// no attribute. When names are duplicated, the first selection
									// in order wins, and no match gives null.
									return this.AttributeSelection.FirstOrDefault(a => a.Attribute?.Name == attribute)?.DisplayName;
								}

							/// <summary>
							/// The reverse of GetAttributeDisplayName: looks up a column by its
							/// display name and returns its attribute's Name.
							/// </summary>
							public string GetAttributeNameByDisplayName(string attribute)
								{
									// When several columns share a display name, the first one in
									// AttributeSelection decides the result.
									return this.AttributeSelection.FirstOrDefault(a => a.DisplayName == attribute)?.Attribute.Name;
								}
						}
		}
	}
