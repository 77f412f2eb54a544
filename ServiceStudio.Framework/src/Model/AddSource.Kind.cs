/*
 * Hides two inherited enumerations of the add-source kind with `new`: one yields exactly two
 * collection metadata entries, and the other reports no referenced elements. Callers through a
 * base-typed reference still reach the base versions.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
	public static partial class DataSetOperations {

		public sealed partial class AddSource : AbstractTableOperation {
			public sealed new partial class Kind : AbstractTableOperationKind<Kind> {

				#region Reference members

				#region Enumerations

					/// <summary>
					/// Yields the inherited metadata collection, then the attributes-in-preview
					/// collection.
					/// </summary>
					internal new IEnumerable<CollectionMetadata> GetMetadataCollectionsWithAttributesInPreview() {
						{
							yield return AbstractTableOperation.MetadataCollectionMetadata;
							yield return AttributesInPreviewCollectionMetadata;
						}
					}

					[DebuggerStepThrough]
					internal new IEnumerable<IReferedInScope> GetElementsReferencedByAttribute(AttributeReference attribute) {
						// The argument is never read, so every attribute, null included, gives an
						// empty sequence.
						yield break;
					}

				#endregion

				#endregion

			}
		}
	}
}
