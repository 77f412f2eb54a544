/*
 * Defines the Comment widget's kind metadata and its scope-tracking helpers. The nested Kind class
 * lists the widget's property descriptor and metadata pairs in a fixed order. It reports no
 * runtime properties, declares a single child collection type and loads the kind's icon in its
 * static constructor. CommentScopeCache and CommentScopeEntry add no behaviour to their base
 * classes beyond typed Owner accessors that cast the base owner to Comment.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		/// <summary>
		/// The built-in Comment widget (new web stack).
		/// </summary>
        public sealed partial class Comment : AbstractTopLevelWidget, ICommentWidget, WebWidgetInterfaces.IComment
		{
			// ESpace management
			
			/// <summary>
			/// Nested class with methods to manage the built-in widget kind
			/// </summary>
			public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
			{
				// Kind management
				
				// Properties
				/// <summary>
				/// The property descriptors of this widget kind.
				/// </summary>
				public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					// This getter is an iterator, so the pairs are produced lazily and in this
					// order each time the sequence is enumerated, with the custom style pair
					// always first.
					get
					{
						yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
						
						// The rest of the list holds text, reminder, design-mode and created,
						// modified and merged fields; unlike the Container kind, no Name
						// descriptor is listed.
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TextPropertyDescriptor, TextPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsReminderPropertyDescriptor, IsReminderPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DesignModePropertyDescriptor, DesignModePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
    				}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					// Returns an empty sequence rather than null, so callers can enumerate it
					// without a null check.
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}
				// End Properties
				
				/// <summary>
				/// The children collection types of this widget kind.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// The metadata collection is the only child collection type this kind
						// declares.
						yield return MetadataCollectionMetadata;
					}
				}
				
				// End Children

				static Kind()
				{
					// A static constructor runs once, before Kind is first used, so the icon is
					// loaded from this path a single time.
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Comment.ico");
				}
			}
			
			// End Kind management
			
            // Tracking & Scopes
            private class CommentScopeCache : AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// The constructor only accepts a Comment, so this cast matches the owner handed to
                /// the base.
                /// </summary>
                private Comment Owner { get { return (Comment)owner; } }

                public CommentScopeCache(Comment owner) : base(owner)
                {
                }
                
                protected override void AddEntries()
                {
                    // Adds no entries of its own beyond what the base cache adds.
                    base.AddEntries();
                }                
            }
            
            private class CommentScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Casts the base OwnerObject, which the constructor sets from a Comment argument.
                /// </summary>
                private Comment Owner { get { return (Comment)OwnerObject; } }

                /// <summary>
                /// Passes parent, context and owner unchanged to the base entry.
                /// </summary>
                public CommentScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Comment owner) : 
                    base(parent, context, owner)
                {
                }
            }
            // End Tracking & Scopes
		}
	}
}
