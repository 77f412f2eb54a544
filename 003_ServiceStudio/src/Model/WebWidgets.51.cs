using System;
using C5;

using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
  /// <summary>
  /// The WebWidgets 
  /// </summary>
      public static partial class WebWidgets {
        /// <summary>
        /// Abstract Cell With Column Span Class
        /// </summary>
        public abstract partial class AbstractCellWithColumnSpan: WebWidgets.AbstractCell
        {
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractRow GetParentRow();
        public abstract int IndexInRowCellsCollection { get; }    
      }
    }
    }
