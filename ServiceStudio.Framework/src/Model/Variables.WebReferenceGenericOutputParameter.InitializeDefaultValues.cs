/*
 * Fills in default values for a web reference output parameter, replacing a null MinOccurs or
 * MaxOccurs with its matching default and then handling the Nillable flag; the public constructor
 * calls this inside its write lock, after the original names and description are set.
 */
#pragma warning disable 0162, 0219, 0693, 1591, 2162, 4014

namespace ServiceStudio.Model {
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using System.Collections.Concurrent;
    using ServiceStudio.Undo;
    using System.CodeDom.Compiler;
    using BridaNia.Model.Implementation;
    using SdosPropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
    using BridaNia.ObjectKeys;
    using C5;
    using ServiceStudio.Serialization;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.Expressions;
    using BridaNia.RuntimeCommon;

    #region L1 - Forward Declarations
    #endregion L1 - Forward Declarations
    
    public static partial class Variables {
        public sealed partial class WebReferenceGenericOutputParameter : Variables.AbstractGenericOutputParameter {
            
            #region L2 - Forward Declarations
            #endregion L2 - Forward Declarations
            
            #region L3 - Members
            #endregion L3 - Members
            
            #region L4 - Methods
            
            /// <summary>
            /// The key-based and deserializing constructors never call this, so loaded objects keep
            /// the field values they read.
            /// </summary>
            private void InitializeDefaultValues() {
                // Null means unset. A stored empty string is left untouched here.
                if ((this.MinOccurs == null)) {
                    // Assigns through the property, unlike LoadPropertyAttributes, which writes
                    // _minOccurs directly.
                    this.MinOccurs = this.MinOccursDefaultValue;
                }
                // Checked independently, so a null MaxOccurs gets its default even when MinOccurs
                // was already set.
                if ((this.MaxOccurs == null)) {
                    this.MaxOccurs = this.MaxOccursDefaultValue;
                }
                // Assigns false when the value is already false, so this never changes anything.
                // The setter's equality check also makes it record no undo entry.
                if ((this.Nillable == false)) {
                    this.Nillable = this.NillableDefaultValue;
                }
            }
            #endregion L4 - Methods
        }
    }
}

#pragma warning restore 0162, 0219, 0693, 1591, 2162, 4014
