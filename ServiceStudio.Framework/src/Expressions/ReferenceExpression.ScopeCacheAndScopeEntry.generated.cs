/*
 * Lets a ReferenceExpression be saved to and restored from binary undo streams and XML attributes,
 * merged property by property, visited, and offered to the scope system. The binary and XML paths
 * share one order: base data first, then Text, then the type reference through the Extra* helpers.
 * The type reference goes only into undo or compilation-hash binary streams, and into XML only
 * when ShouldSerializeType allows it. Property descriptor lists are built lazily and cached. The
 * per-instance list is cached in a field; the type-wide lists are cached in static fields shared
 * by all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Scope;

using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;

namespace ServiceStudio.Expressions
{
    public sealed partial class ReferenceExpression
    {
		/// <summary>
		/// Per-instance cache for the Properties getter, filled on first read and never rebuilt.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static cache shared by every ReferenceExpression; holds only the Text descriptor once
		/// SpecificPropertyCollection has run.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		#region Constructors

		/// <summary>
		/// Key-only constructor used by Kind when an instance is created from a loader or during
		/// merge; fields are filled afterwards by LoadPropertyAttributes or the merge.
		/// </summary>
		private ReferenceExpression(BridaNia.ObjectKeys.ObjectKey key)
			: base(key)
		{
		}

		#endregion Constructors

		#region Loading & Saving

		/// <summary>
		/// Reads the type reference last, matching the position where ExtraSerialize writes it.
		/// </summary>
		private void ExtraDeserialize(IUndoDeserializer reader)
		{
        // BEGIN EXPRE425
			_type = ExpressionTypeReference.Read(reader);
        // END EXPRE425
		}

		// Used by Undo System
		public ReferenceExpression(IUndoDeserializer reader)
			: base(reader)
		{
			// Text is read straight after the base data, so this order must stay in step with
			// Serialize.
			reader.Read(out _text);
			
			ExtraDeserialize(reader);
		}

		private void ExtraSerialize(IBinarySerializer writer)
		{
			// The type reference is written only for undo and compilation-hash streams; other
			// binary writers get base data and Text alone.
			if (writer.ForUndo || writer.ForCompilationHash)
			{
        // BEGIN EXPRE424
				ExpressionTypeReference.Serialize(_type, writer);
        // END EXPRE424
			}
		}

		// Used by Undo System
		public override void Serialize(IBinarySerializer writer)
		{
			// Base data comes first so the undo constructor, which calls base(reader) before
			// reading Text, finds fields at the same offsets.
			base.Serialize(writer);
			
			// The writer decides per metadata whether Text is included.
			if (writer.ShouldSerialize(TextPropertyMetadata))
				writer.Write(_text);
			
			// Type data is appended last, after Text.
			ExtraSerialize(writer);
		}
		
		// Attributes Loader
		
		private void ExtraLoadPropertyAttributes(IObjectAttributeReader loader)
		{
        // BEGIN EXPRE423
			_type = ExpressionTypeReference.Load(this, loader, typePropertyMetadata);
        // END EXPRE423
		}
		
		/// <summary>
		/// Restores state from stored attributes in the same base, Text, type order that
		/// SavePropertyAttributes writes.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			
			// Assigns the backing field directly, so no change is recorded, no update event is
			// raised and SetText does not normalise the value.
			_text = loader.GetString(TextPropertyMetadata);
			
			// Type is loaded with typePropertyMetadata, the same metadata SavePropertyAttributes
			// uses for it.
			ExtraLoadPropertyAttributes(loader);
		}
		
		// XML Saver
		
		private void ExtraSavePropertyAttributes(IXmlSerializer saver)
		{
        // BEGIN EXPRE422
			if (ShouldSerializeType(_type))
				_type.Save(this, saver, typePropertyMetadata);
        // END EXPRE422
		}
		
		/// <summary>
		/// Writes XML attributes; the type is written only when ShouldSerializeType passes, so a
		/// Record or List type is not saved here.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			
			// The saver can leave Text out, for example when it holds the metadata default.
			if (saver.ShouldSave(this, TextPropertyMetadata))
				saver.AddAttribute(TextPropertyMetadata, _text);
			
			// Type is saved after Text.
			ExtraSavePropertyAttributes(saver);
		}
		
		#endregion Loading & Saving

		#region Enumeration of properties

        /// <summary>
        /// Base descriptors plus Text, built into an array once per instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // ToArray runs the concatenation once, so later reads return the same stored
                    // array.
                    properties = base.Properties.Concat(TextPropertyDescriptor).ToArray();
                }
                return properties;
            }
        }

		#region MergeProperties (by default, all properties are merged)

        /// <summary>
        /// Raises an update for Text only when the merge reported that it set that property.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(TextPropertyMetadata))
            {
                OnPropertyUpdate(TextPropertyMetadata);
            }
        }

		/// <summary>
		/// Copies Text from the matched foreign object unless the match says to skip it.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			// This method implementation uses the setters instead of the regular assignments (e.g. myProp = otherObject.MyProp)
			// The setters cover the following reason more than just the regular assignments.
			//	- if the assigned value is a trackable object, a reference must be created with the current object
			//	- some properties are irreversibly changed after being assigned (e.g., MultiLanguageString which is forced to full lowercase)
			var otherObject = (ReferenceExpression)Match.ForeignObject;

            // A skipped Text is added to skippedProperties and keeps its current value.
            if (Match.SkipProperty(TextPropertyMetadata))
            {
                skippedProperties.Add(TextPropertyMetadata);
            }
            else
            {
                // Goes through SetText, so the merged value is normalised and recorded like an
                // ordinary edit.
                this.SetText(otherObject.Text, SetReason.Merge);
            }



		}

		#endregion MergeProperties

        #endregion Enumeration of properties

		#region Accept
		
		/// <summary>
		/// Double dispatch: the visitor's overload for ReferenceExpression is chosen at compile
		/// time.
		/// </summary>
		[DebuggerNonUserCode()]
		public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
		{
			visitor.Visit(this);
		}
		
		/// <summary>
		/// Lets a recursive visitor decide, through its result, how the walk continues at this
		/// node.
		/// </summary>
		[DebuggerNonUserCode()]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}
		
		/// <summary>
		/// Counterpart of CallOnEnterOfVisitor, called when the walk leaves this node.
		/// </summary>
		[DebuggerNonUserCode()]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}
		#endregion Accept

        #region GetPropertyByName
    
        /// <summary>
        /// Checks Text first and otherwise defers to the base lookup; an unknown name gets whatever
        /// the base returns.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            
            if (name == TextPropertyDescriptor.Name)
            {
                return TextPropertyDescriptor;
            }
            
            return base.GetPropertyByName(name);
        }
        #endregion GetPropertyByName

        #region Validation

        /// <summary>
        /// Adds no checks of its own beyond the base validation.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        #endregion Validation

        #region ScopeEntry

        // Creates a ScopeEntry to represent this instance in the scope,
        // using the given parent and the given context
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call creates a new entry wrapping this expression under the given parent and
            // context.
            return new ReferenceExpressionScopeEntry(parent, context, this);
        }

        // Creates the cache with all the scope entries for the contents of this instance's inner scope
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The cache adds no entries beyond those of the base expression cache.
            return new ReferenceExpressionScopeCache(this);
        }

        /// <summary>
        /// Scope cache whose AddEntries adds only the base expression entries.
        /// </summary>
        private class ReferenceExpressionScopeCache : AbstractExpressionScopeCache
        {
            /// <summary>
            /// Casts the base owner; valid because the constructor accepts only a
            /// ReferenceExpression.
            /// </summary>
            private ReferenceExpression Owner => (ReferenceExpression)owner;

            public ReferenceExpressionScopeCache(ReferenceExpression owner) : base(owner)
            {
            }

            /// <summary>
            /// Calls only the base, so the inner scope holds the same entries as any abstract
            /// expression.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }

        }

        /// <summary>
        /// Scope entry type that adds nothing to AbstractExpressionScopeEntry.
        /// </summary>
        private class ReferenceExpressionScopeEntry : AbstractExpressionScopeEntry
        {
            /// <summary>
            /// Typed view of OwnerObject, which the constructor sets from a ReferenceExpression.
            /// </summary>
            private ReferenceExpression Owner => (ReferenceExpression)OwnerObject;
            /// <summary>
            /// Passes parent, context and owner unchanged to the base entry.
            /// </summary>
            public ReferenceExpressionScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceExpression owner) : base(parent, context, owner)
            {
            }

        }

        #endregion ScopeEntry

        #region Type Descriptors

        /// <summary>
        /// Built lazily without a lock. PropertyCollection, however, reads it only while holding
        /// its type-wide lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // Text is the only property declared by this type.
                    specificProperties = new List<IPropertyDescriptor> { TextPropertyDescriptor  };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Type-wide descriptor list, built once under a lock on the type so that concurrent first
        /// reads do not build it twice.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the Type object covers every instance, because the caches are static.
                lock (typeof(ReferenceExpression))
                {
                    // The inherited list is created empty and nothing is ever added to it here.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();

                    }

                    // Built only once; later reads return the same list, including any reordering.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // Inherited descriptors come first and specific ones after them, before
                        // any reordering.
                        propertyCollection.AddRange(inheritedProperties); // Inherited
                        propertyCollection.AddRange(SpecificPropertyCollection); // Specific
                        // Runs once on the combined list, so any reordering it does persists for
                        // every later reader.
                        CustomizePropertiesOrder(propertyCollection); // Changes properties order if necessary
                    }
                    // Returned while the lock is still held, so callers never see a half-built
                    // list.
                    return propertyCollection;
                }
            }
        }
        #endregion Type Descriptors
    }
}
