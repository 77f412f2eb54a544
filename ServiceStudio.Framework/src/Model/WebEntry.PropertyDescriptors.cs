using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Undo;

            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
                                                                                PropertyJournalTypeTag.Text,
                                                                                default(TextJournalData),
                                                                                BridaNia.MetaModel.Enumerations.PropertyType.Browsable,
                                                                                FrameworkResources.Name_PropertyMetadataText,
                                                                                null);
            /// <summary>
            /// A text box that cannot be left empty, with the identifier-required message and a
            /// case-sensitive data type, so names differing only in case stay distinct.
            /// </summary>
            [ICompilablePropertyEditor(typeof(CompilableNotDeletableTextBoxPropertyEditor<WebEntry>))]
            public static readonly PropertyDescriptor NamePropertyDescriptor =
                new TextPropertyDescriptor<WebEntry>(
                    "Name",
                    NamePropertyMetadata,
                    FrameworkResources.Name_Text,
                    FrameworkResources.Name_Description,
                    2,
                    o => o.Name,
                    (o, val) => o.SetName(val),
                    Model.Resources.Int_IdentifierRequired_ByProperty,
                    CaseIsImportantDataType.Instance,
                    null
                    );
            public static readonly PropertyMetadata DescriptionPropertyMetadata =
                new PropertyMetadata(PropertyJournalTypeTag.Text, default(TextJournalData), BridaNia.MetaModel.Enumerations.PropertyType.Browsable, FrameworkResources.Description_PropertyMetadataText, null);
            /// <summary>
            /// Stored as long text and edited in a multiline box, so it has no single-line length
            /// limit.
            /// </summary>
            [ICompilablePropertyEditor(typeof(CompilableMultilinePropertyEditor<WebEntry>))]
            public static readonly PropertyDescriptor DescriptionPropertyDescriptor =
                new TextPropertyDescriptor<WebEntry>(
                    "Description",
                    DescriptionPropertyMetadata,
                    FrameworkResources.Description_Text,
                    FrameworkResources.Description_Description,
                    3,
                    o => o.Description,
                    (o, val) => o.Description = val,
                    null,
                    DataType.LongText,
                    null);
            public static readonly PropertyMetadata IsDefaultPropertyMetadata =
                new PropertyMetadata(PropertyJournalTypeTag.Boolean, default(BooleanJournalData), BridaNia.MetaModel.Enumerations.PropertyType.Browsable, FrameworkResources.IsDefault_PropertyMetadataText, null);
            [ICompilablePropertyEditor(typeof(CompilableSimpleBooleanPropertyEditor<WebEntry>))]
            public static readonly PropertyDescriptor IsDefaultPropertyDescriptor =
                new BooleanPropertyDescriptor<WebEntry>(
                    "IsDefault",
                    IsDefaultPropertyMetadata,
                    FrameworkResources.IsDefault_Text,
                    FrameworkResources.Entry_IsDefault_Description,
                    4,
                    o => o.IsDefault,
                    (o, val) => o.IsDefault = val,
                    null
                    );
                }
            }
        }
    }
}
