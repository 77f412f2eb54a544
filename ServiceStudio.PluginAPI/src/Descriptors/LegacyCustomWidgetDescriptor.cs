/*
 * Abstract base for descriptors of legacy widgets. It fixes the object type to LegacyWidget and
 * blocks placement inside links or inside widgets with data sources whenever the descriptor
 * declares a SourceRecord or SourceRecordList property.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public abstract class LegacyCustomWidgetDescriptor<ConcreteType> : AbstractCustomWidgetDescriptor<ConcreteType>, ILegacyCustomWidgetDescriptor
        where ConcreteType : LegacyCustomWidgetDescriptor<ConcreteType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.LegacyWidget;
        }


        /// <summary>
        /// Caches the result of scanning Properties; once it holds a value, later changes to
        /// Properties are not seen.
        /// </summary>
        private bool? hasSourceRecordProps;
        /// <summary>
        /// For example, a descriptor with one SourceRecord property dropped inside a link fails the
        /// first test and returns false before the base check runs; without such properties the
        /// decision falls through to the base class.
        /// </summary>
        public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties)
        {
            if ((!IsAllowedInLinks && target.IsOrIsInside<ILink>())
                || (!IsAllowedInWidgetsWithDataSources && target.IsOrIsInside<IWidgetWithDataSource>()))
            {
                return false;
            }

            return base.IsAllowedIn(target, canReadTargetProperties);
        }

        /// <summary>
        /// Virtual, so subclasses can allow links on their own terms; placement inside data-source
        /// widgets has no such override.
        /// </summary>
        public virtual bool IsAllowedInLinks { get { return !HasSourceRecordProps; } }

        private bool IsAllowedInWidgetsWithDataSources { get { return !HasSourceRecordProps; } }

        private bool HasSourceRecordProps
        {
            get
            {
                if (!hasSourceRecordProps.HasValue)
                {
                    hasSourceRecordProps = Properties.Any(p => p.UnderlyingType == PropertyType.SourceRecord || p.UnderlyingType == PropertyType.SourceRecordList);
                }
                return hasSourceRecordProps.Value;
            }
        }

        /// <summary>
        /// Offers five mouse and click handler names as suggestions, produced lazily each time the
        /// sequence is enumerated.
        /// </summary>
        public override IEnumerable<string> GetExtendedPropertyNameSuggestions()
        {
            yield return "onmousedown";
            yield return "onmouseup";
            yield return "onmousemove";
            yield return "onclick";
            yield return "ondblclick";
        }
        
        /// <summary>
        /// Sealed so subclasses keep the base group unchanged.
        /// </summary>
        public sealed override string GetCustomExtendedPropertiesGroup()
        {
            return base.GetCustomExtendedPropertiesGroup();
        }
    }
}
