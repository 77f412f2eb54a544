/*
 * Defines the kind of the top-level text tutorial widget. It names the metadata collection and
 * lists custom style, value and style as descriptor-metadata pairs. A separate DeclaredProperties
 * getter yields only the custom-style pair, so the two sequences differ in length. A caller
 * reading DeclaredProperties sees neither the value entry nor the style entry.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio
{
    namespace Model
    {
        public static partial class TutorialWidgets
        {
            public sealed partial class Text : AbstractTopLevelWidget, ITextWidget, IWidgetWithEditableText
            {
                public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
                {
                    /// <summary>
                    /// Metadata is the only collection this kind yields.
                    /// </summary>
                    protected override IEnumerable<CollectionMetadata> GetCollections()
                    {
                        yield return MetadataCollectionMetadata;
                    }

                    /// <summary>
                    /// These names are unqualified, so they resolve through the kind's own scope
                    /// rather than through AbstractWidget as elsewhere. The custom-style pair comes
                    /// first, then value, then style.
                    /// </summary>
                    protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetDescriptors()
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                    }

                    // moved from Model/TutorialWidgets.KindDeclarations.cs: a DeclaredProperties override no base declares (the built
                    // Kind lists the same custom style property in Properties, Model/TutorialWidgets.SubTasksContainerAndText.cs)
                    public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> DeclaredProperties
                    {
                        // This getter is an iterator, so each read builds a fresh one-item
                        // sequence. Pair.Create infers its type arguments from the two fields.
                        get
                        {
                            yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        }
                    }
                }
            }
        }
    }
}
