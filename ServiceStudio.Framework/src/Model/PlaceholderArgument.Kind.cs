using System.Collections.Generic;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using System.IO;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// This object represents the argument section when defining a placeholder content
        /// It contains other widgets that are specifying that argument
        /// Do not confuse this with NRWebWidgets.PlaceholderElementArgument.
        /// This object is different and can't be used interchangeably where NRWebWidgets.PlaceholderElementArgument is supposed to be used.
        /// It is not possible to create a collection or expression parameter using this object.
        /// </summary>
        public sealed partial class PlaceholderArgument : AbstractNRWebWidget, IPlaceholderContentWidget, IPlaceholderArgument
        {

            #region Constructor

            #endregion

            #region Kind

            /// <exclude/>
            public sealed new partial class Kind : AbstractNRWebWidgetKind<Kind>
            {

                /// <exclude/>
                public override Icon Icon
                {
                    get { return _icon; }
                }


                /// <exclude/>
                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                /// <exclude/>
                public override bool AllowedInReactiveEmails
                {
                    get { return true; }
                }

                /// <exclude/>
                public override string DocName
                {
                    get
                    {
                        return "Placeholder";
                    }
                }

                /// <exclude />
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.PlaceholderArgument;
                    }
                }

            }
            #endregion
        }
    }
}
