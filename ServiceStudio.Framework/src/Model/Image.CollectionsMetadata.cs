/*
 * Exposes the collection metadata of the Image web widget as lazily yielded static sequences: a
 * full list that puts the inherited text resource, extended property and metadata collections
 * before the widget's own label, URL, filename, entity identifier, width and height collections,
 * and a second list with only those six. A generic lookup maps a handful of element types to the
 * collections that can hold them. Instance iterators report the previous names kept for the actual
 * image and attribute references, and the objects this widget refers to, with the base class's
 * references first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using BridaNia.Model.UI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model {
	public static partial class WebWidgets
	{
		public sealed partial class Image : AbstractTopLevelWidget, IImageWebWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage
		{
			/// <summary>
			/// Inherited collections come first and the six Image-specific ones follow in the same
			/// order as in CollectionTypeMetadata, so both sequences list the own collections
			/// identically.
			/// </summary>
			private static IEnumerable<CollectionMetadata> CollectionsMetadata {
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return LabelCollectionMetadata;
					yield return URLCollectionMetadata;
					yield return FilenameCollectionMetadata;
					yield return EntityIdentifierCollectionMetadata;
					yield return WidthCollectionMetadata;
					yield return HeightCollectionMetadata;
				}
			}
			
			private static IEnumerable<CollectionMetadata> CollectionTypeMetadata {
				get {
					yield return LabelCollectionMetadata;
					yield return URLCollectionMetadata;
					yield return FilenameCollectionMetadata;
					yield return EntityIdentifierCollectionMetadata;
					yield return WidthCollectionMetadata;
					yield return HeightCollectionMetadata;
				}
			}

			/// <summary>
			/// The generic parameter is named Type and hides System.Type, so typeof(Type) is the
			/// type argument. Each match yields and stops. ExtendedProperty,
			/// IObjectThatMayContainJavaScript, IObjectWithMetadata and IReferenceableElement give
			/// only the extended properties collection, while IIntermediateObject gives metadata
			/// and then extended properties. Any other type is passed to
			/// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
			/// </summary>
			private static IEnumerable<CollectionMetadata> CollectionsMetadataCache<Type>() {
				if(typeof(Type) == typeof(ExtendedProperty)){
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IIntermediateObject)){
					yield return MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectThatMayContainJavaScript)){
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithMetadata)){
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IReferenceableElement)){
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			/// <summary>
			/// Yields zero, one or two names, with the actual image first and the attribute second;
			/// a null previous value is skipped rather than yielded.
			/// </summary>
			private IEnumerable<String> CollectionsOrderCache(){
				if(PreviousActualImageValue != null){
					yield return PreviousActualImageValue.PreviousName;
				}
				if(PreviousAttributeValue != null){
					yield return PreviousAttributeValue.PreviousName;
				}
			}
			
			/// <summary>
			/// Base references are enumerated first, then _actualImage and _attribute when set, so
			/// unset fields add no null entries.
			/// </summary>
			private IEnumerable<AbstractObject> GetReferencedObjects(){
				foreach(AbstractObject referencedObject in base.ReferedObjects){
					yield return referencedObject;
				}
				if(_actualImage != null){
					yield return _actualImage;
				}
				if(_attribute != null){
					yield return _attribute;
				}
			}
			
		}
	}
}
