namespace ServiceStudio.Model {
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Concurrency;
    using ServiceStudio.Model.Interfaces;
    using BridaNia.Internal.Db;
    
    public static partial class DataSetOperations {
        
        public sealed partial class AddSource : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, BridaNia.Model.Logic.Aggregates.Full.IAddSourceOperation, ServiceStudio.Model.Interfaces.IReferer {
            
            #region Read Only Properties
            #endregion // Read Only Properties
            
            #region Multiplicity-One Members
            
            #region Name
            #endregion // Name
            #endregion // Multiplicity-One Members
            
            #region Multiplicity-One Children
            #endregion // Multiplicity-One Children
            
            #region Multiplicity-One References
            #region Source
            #endregion // Source
            #endregion // Multiplicity-One References
            
            #region Multiplicity-Many Children
            
            #region Parameters
            #endregion // Parameters
            #endregion // Multiplicity-Many Children
            
            #region Metadata
            #region Parameters
            #endregion // Parameters
            #region GetterMethod
            #endregion	// Getter
            #endregion // Metadata
            
            #region Scope Handling
            #endregion // Scope Handling
            
            #region Dependency Handling
            #endregion // Dependency Handling
            
            #region Referer Handling
            #endregion // Referers Handling
            
            #region Serialization
            #endregion // Serialization
            
            #region Validation
            #endregion // Validation
            
            #region Propagation
            #endregion // Propagation
            
            #region Transactions
            #region PropagationSupport
            #endregion // PropagationSupport
            
            #region Undo Support
            #endregion // Undo Support
            #endregion // Transactions
            
            #region Other
            #endregion // Other
            
            #region DocGeneration
            #endregion // DocGeneration
        }
    }
}
