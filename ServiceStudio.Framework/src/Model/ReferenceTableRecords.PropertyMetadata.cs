using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;

            /// <summary>
            /// The setter uses 'as', so a value of any other type stores null instead of throwing.
            /// The default value is null.
            /// </summary>
            public static PropertyMetadata LineCountPropertyMetadata = new PropertyMetadata(o => o.LineCount, (o, val) => o.LineCount = val as AbstractExpression, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// The cast unboxes directly, so passing null or a non-bool value throws. This differs
            /// from the 'as' setters on the string properties. The default value matches the
            /// field's initial value of false.
            /// </summary>
            public static PropertyMetadata ShowHeaderPropertyMetadata = new PropertyMetadata(o => o._showHeader, (o, val) => o._showHeader = (bool)val, false, _ => false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// A non-string value becomes null through 'as'. The default value is null, as it is
            /// for the other style properties.
            /// </summary>
            public static PropertyMetadata StylePropertyMetadata = new PropertyMetadata(o => o.Style, (o, val) => o.Style = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            public static PropertyMetadata HeaderStylePropertyMetadata = new PropertyMetadata(o => o.HeaderStyle, (o, val) => o.HeaderStyle = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            public static PropertyMetadata OddLineStylePropertyMetadata = new PropertyMetadata(o => o.OddLineStyle, (o, val) => o.OddLineStyle = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            public static PropertyMetadata EvenLineStylePropertyMetadata = new PropertyMetadata(o => o.EvenLineStyle, (o, val) => o.EvenLineStyle = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// The cast throws on null or on a value that is not a DesignMode. The default value is
            /// read from the instance, so it can differ between objects.
            /// </summary>
            public static PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata(o => o.DesignMode, (o, val) => o.DesignMode = (DesignMode)val, false, o => ((ReferenceTableRecords)o).DesignModeDefaultValue, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        }
    }
}
