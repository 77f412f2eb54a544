/*
 * Metamodel description of ReferenceExpression: where it may be placed, its tag and display names,
 * its software unit class, and how instances are created. Loading and merging both create
 * instances through the private key-only constructor. Text is the only property listed, with no
 * runtime properties and no child collections.
 */
namespace ServiceStudio.Expressions
{
    using System.Collections.Generic;
    using System.Linq;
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
    
    using Merge;
    using ServiceStudio.Merge.LCS;

    
    public sealed partial class ReferenceExpression
    {
		#region Kind
        
        /// <summary>
        /// Singleton kind descriptor consulted by the metamodel; AbstractExpressionKind in the main
        /// class returns its Instance.
        /// </summary>
        public sealed class Kind : AbstractExpressionKind<Kind>
        {
            #region Kind definition
            
			/// <summary>
			/// The base rules must pass and the parent must implement IReferenceElement; both
			/// conditions are required.
			/// </summary>
			public override bool IsAllowedIn(AbstractObject parent)
            {
                return base.IsAllowedIn(parent) && parent is global::ServiceStudio.Model.Interfaces.IReferenceElement;
            }
       

            
            /// <summary>
            /// Tag name; it is the same string as the display name.
            /// </summary>
            public override string TagName     
            {
                get
                {
					return @"ReferenceExpression";
                }
            }
				

        
            public override string DisplayName  
			{ 
				get
				{
					return @"ReferenceExpression"; 
				}
			}
			
        
            /// <summary>
            /// Always true, so this kind is left out of automatic documentation.
            /// </summary>
            public override bool ExcludeFromAutoDoc 
			{ 
				get
				{
					return true; 
				}
			}
			
        
            
			#region Instance Generation
			/// <summary>
			/// Loader and merge use the same key-only constructor; the fields are populated
			/// afterwards.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
                return new ReferenceExpression(key);
			}
			
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
                return new ReferenceExpression(key);
			}
			#endregion Instance Generation
			

			/// <summary>
			/// Classifies this kind as an expression reference for the metamodel.
			/// </summary>
			public override SoftwareUnitClass SoftwareUnitClass
			{
				get
				{ 
					return SoftwareUnitClass.ExpressionReference;
				}

			}

			#region Enumeration of specific properties
			
			/// <summary>
			/// Lists a single pair, pairing the Text descriptor with its metadata; the type
			/// reference is not listed here.
			/// </summary>
			public override IEnumerable< Pair<PropertyDescriptor, PropertyMetadata> > Properties
			{
				get
				{
					yield return Pair.Create(TextPropertyDescriptor, TextPropertyMetadata);
				}
			}
			
			/// <summary>
			/// No properties are exposed at runtime.
			/// </summary>
			public override IEnumerable<Triplet< string /* Property Name*/, bool /* readOnly */, string /* javascript type*/ >> RuntimeProperties
			{
				get
				{
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}
			
			#endregion Enumeration of specific properties
			
            
            /// <summary>
            /// No child collections, so metamodel traversal treats this kind as a leaf.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                { 
					return Enumerable.Empty<CollectionMetadata>();
                }
            }
            
            
            #endregion Kind definition
        }
        
        #endregion Kind
    }
}
