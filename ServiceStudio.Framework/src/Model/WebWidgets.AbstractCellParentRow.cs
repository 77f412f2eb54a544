using System;
using C5;

using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
  /// <summary>
  /// The WebWidgets 
  /// </summary>
      public static partial class WebWidgets {
        /// <summary>
        /// Abstract Cell Class: every cell knows its row and its place in the row's cells.
        /// </summary>
        public abstract partial class AbstractCell
        {
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractRow GetParentRow();
        public abstract int IndexInRowCellsCollection { get; }    
      }
    }
    }
