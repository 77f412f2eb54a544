using System;
using System.Collections.Generic;
using System.Xml.XPath;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.ExtendedProperties;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

                {
                }
            }

            //-------------------------------------------
            // Getters / Setters
            //-------------------------------------------
            public override IEnumerable<string> PreviousNames
            {
                // Yields at most one name: the previous placeholder name when a previous value is
                // recorded, otherwise nothing.
                get
                {
                    if (PreviousPlaceholderValue != null) { yield return PreviousPlaceholderValue.PreviousName; }
                    yield break;
                }
            }

            }

            public override IEnumerable<AbstractObject> ChildObjects
            {
                get
                {
                    // Base children come first; the referenced placeholder is appended after them,
                    // only when one is set.
                    foreach(AbstractObject child in base.ChildObjects) { yield return child; }

                    if(_placeholder != null) { yield return _placeholder.AsAbstractObject; }

                }
            }

            //ScopeCreator methods
            public override ScopeCache CreateScopeCache()
            {
                // A new cache is built on each call; nothing is kept here.
                return new ReferencePlaceholderArgumentScopeCache(this);
            }

            /// <summary>
            /// The entry keeps this widget as its owner, so its Owner cast always succeeds.
            /// </summary>
            public override ScopeEntry CreateScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferencePlaceholderArgumentScopeEntry(parent, context, this);
            } 
        }
    }
}
