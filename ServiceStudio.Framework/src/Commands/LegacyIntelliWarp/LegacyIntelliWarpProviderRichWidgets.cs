/*
 * Maps each legacy template item to a TemplateReference that names the element to look up in a
 * referenced module: a block, action, structure, screen or theme, mostly in the "RichWidgets"
 * module. Many references also carry an InstanceValidator that checks a found candidate's
 * parameters before it is accepted. Every validator captures the provider's eSpace, so type checks
 * compare against that eSpace's basic types. The class also resolves template actions, screens,
 * screen actions and strings by name from the templates eSpace and flow that the base class
 * supplies. When a mobile theme is given, it tries the "_Mobile" variant of a screen or string
 * first.
 */
using System;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
    /// <summary>
    /// Abstract layer over LegacyIntelliWarpProvider that adds lookups for the "RichWidgets"
    /// reference and the template catalogue; concrete subclasses derive from it.
    /// </summary>
    abstract class LegacyIntelliWarpProviderRichWidgets : LegacyIntelliWarpProvider
    {
        /// <summary>
        /// The eSpace passed here is handed to the base class, and every lookup and validator below
        /// reads it from there.
        /// </summary>
        public LegacyIntelliWarpProviderRichWidgets(ESpace eSpace) : base(eSpace)
        {
    
        }

        /// <summary>
        /// Returns the first reference whose Name is exactly "RichWidgets", using case-sensitive
        /// ordinal string equality, or null when the eSpace has no such reference.
        /// </summary>
        public Reference GetRichWidgetsReference()
        {
            return eSpace.References.FirstOrDefault(reference => reference.Name == "RichWidgets");
        }

        /// <summary>
        /// Two-step lookup that returns null when either the reference or its flow is absent, so
        /// callers must handle null. The flow is matched on OriginalName rather than Name.
        /// </summary>
        public ReferenceWebFlow GetRichWidgetsFlow()
        {
            Reference richWidgetsReference = GetRichWidgetsReference();
            if (richWidgetsReference == null)
            {
                return null;
            }
            return richWidgetsReference.ReferenceWebFlows.FirstOrDefault(flow => flow.OriginalName == "RichWidgets");
        }

        /// <summary>
        /// Builds a fresh TemplateReference on each call. ESpaceName selects the module, and the
        /// other names select the element kind: FlowName with BlockName for a block, ActionName for
        /// an action, and StructureName, ScreenName or ThemeName otherwise. An item without a case
        /// reaches the default branch and throws, so a new enum value needs its own case here.
        /// </summary>
        protected override TemplateReference GetTemplateReference(LegacyIntelliWarpTemplateItem item)
        {
            switch (item)
            {
                case LegacyIntelliWarpTemplateItem.AutoComplete:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Input_AutoComplete",
                        InstanceValidator = (IObject ac) =>
                        {
                            // The "as" cast makes a non-block candidate fail the check instead of
                            // throwing. The block must also have CallsNotifyWidget set.
                            ReferenceWebBlock refWebAC = ac as ReferenceWebBlock;
                            if (refWebAC == null || !refWebAC.CallsNotifyWidget)
                            {
                                return false;
                            }
                            // Only the mandatory parameters are passed to FirstIfSingleOrDefault,
                            // and a null result rejects the candidate. The parameter it yields
                            // must be named InputWidgetId with a LongInteger underlying type; for
                            // example, a mandatory InputWidgetId of Text type is rejected.
                            ReferenceSerializableInputParameter mandatoryParameter = refWebAC.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
                            // Type is checked for null before UnderlyingType is read, so an
                            // untyped parameter yields false rather than an exception.
                            if (mandatoryParameter == null || mandatoryParameter.Name != "InputWidgetId" || mandatoryParameter.Type == null || mandatoryParameter.Type.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.LongInteger)
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                // No FlowName is set here, so the action is looked up by name in the module itself
                // rather than inside a flow.
                case LegacyIntelliWarpTemplateItem.AutoCompleteGetIdentifier:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "Input_AutoComplete_GetIdentifier",
                        InstanceValidator = (IObject ac) =>
                        {
                            AbstractReferenceAction refAction = ac as AbstractReferenceAction;
                            ReferenceGenericInputParameter mandatoryParameter = refAction.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
                            if (mandatoryParameter == null || mandatoryParameter.Name != "InputWidgetId" || mandatoryParameter.Type == null || mandatoryParameter.VariableType.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.LongInteger)
                            {
                                return false;
                            }
                            // The non-mandatory parameters go through the same filter. Together,
                            // both checks accept only a candidate that has a mandatory
                            // InputWidgetId and an optional PreviousIdentifier, both LongInteger.
                            ReferenceGenericInputParameter optionalParameter = refAction.InputParameters.Where(param => !param.IsMandatory).FirstIfSingleOrDefault();
                            if (optionalParameter == null || optionalParameter.Name != "PreviousIdentifier" || optionalParameter.Type == null || optionalParameter.VariableType.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.LongInteger)
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                // Structure references like this one carry no validator, so a structure with the
                // matching name is accepted as is.
                case LegacyIntelliWarpTemplateItem.BooleanStructure:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        StructureName = "Boolean"
                    };
                // This block and the other "Deprecated_" blocks below have no validator and are
                // matched only by module, flow and block name.
                case LegacyIntelliWarpTemplateItem.CellMergeRight:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Deprecated_Cell_MergeRight"
                    };
                case LegacyIntelliWarpTemplateItem.ContainerRound:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Deprecated_Container_Round"
                    };
                case LegacyIntelliWarpTemplateItem.DatePrettyFormat:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "Date_PrettyFormat"
                    };
                case LegacyIntelliWarpTemplateItem.DateTimePrettyFormat:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "DateTime_PrettyFormat"
                    };
                case LegacyIntelliWarpTemplateItem.DropDownMenu:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "DropDownMenu",
                        InstanceValidator = (IObject blk) =>
                        {
                            ReferenceWebBlock refWebBlk = blk as ReferenceWebBlock;
                            if (refWebBlk == null)
                            {
                                return false;
                            }
                            // Unlike AutoComplete, every input parameter is passed to
                            // FirstIfSingleOrDefault, not just the mandatory ones. A non-null
                            // result must have exactly the Boolean basic type of the current
                            // eSpace.
                            ReferenceSerializableInputParameter mandatoryParameter = refWebBlk.InputParameters.FirstIfSingleOrDefault();
                            if (mandatoryParameter == null || mandatoryParameter.Type != BasicTypes.GetBooleanType(eSpace))
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                // This is the only item that sets both ActionName and BlockName, with the same
                // name under the RichWidgets flow.
                case LegacyIntelliWarpTemplateItem.FeedbackMessage:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "Feedback_Message",
                        FlowName = "RichWidgets",
                        BlockName = "Feedback_Message"
                    };
                case LegacyIntelliWarpTemplateItem.GetApplicationNameAction:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "GetApplicationName"
                    };
                case LegacyIntelliWarpTemplateItem.InputCalendar:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Input_Calendar",
                        InstanceValidator = (IObject blk) =>
                        {
                            // Direct cast: this validator expects a ReferenceWebBlock and, unlike
                            // the "as" casts, does not return false for other objects.
                            ReferenceWebBlock refWebBlk = (ReferenceWebBlock)blk;
                            // The three parameters are found by name regardless of whether they
                            // are mandatory. All three must exist with the listed types:
                            // InputWidgetId as LongInteger, and ShowTime and FlatStyle as Boolean.
                            // Extra parameters do not affect the result.
                            ReferenceSerializableInputParameter inputWidgetId = refWebBlk.InputParameters.FirstOrDefault(param => param.Name == "InputWidgetId");
                            if (inputWidgetId == null || inputWidgetId.Type == null || inputWidgetId.Type.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.LongInteger)
                            {
                                return false;
                            }
                            ReferenceSerializableInputParameter showTime = refWebBlk.InputParameters.FirstOrDefault(param => param.Name == "ShowTime");
                            if (showTime == null || showTime.Type == null || showTime.Type.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.Boolean)
                            {
                                return false;
                            }
                            ReferenceSerializableInputParameter flatStyle = refWebBlk.InputParameters.FirstOrDefault(param => param.Name == "FlatStyle");
                            if (flatStyle == null || flatStyle.Type == null || flatStyle.Type.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.Boolean)
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                case LegacyIntelliWarpTemplateItem.InputSetPrompt:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Deprecated_Input_SetPrompt"
                    };
                case LegacyIntelliWarpTemplateItem.LastModified:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Deprecated_LastModified"
                    };
                case LegacyIntelliWarpTemplateItem.ListBulkSelect:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "List_BulkSelect",
                        InstanceValidator = (IObject blk) =>
                        {
                            // Only the shape is checked: a block with exactly 3 input parameters
                            // passes, whatever their names or types.
                            return ((ReferenceWebBlock)blk).InputParameters.Count == 3;
                        }
                    };
                case LegacyIntelliWarpTemplateItem.ListCounter:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "List_Counter"
                    };
                case LegacyIntelliWarpTemplateItem.ListNavigation:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "List_Navigation"
                    };
                case LegacyIntelliWarpTemplateItem.ListNavigationResetStartIndexAction:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        ActionName = "List_Navigation_ResetStartIndex"
                    };
                case LegacyIntelliWarpTemplateItem.ListSortColumn:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "List_SortColumn",
                        InstanceValidator = (IObject blk) =>
                        {
                            // Same gate as AutoComplete: the candidate must be a ReferenceWebBlock
                            // that calls NotifyWidget.
                            ReferenceWebBlock refWebBlk = blk as ReferenceWebBlock;
                            if (refWebBlk == null || !refWebBlk.CallsNotifyWidget)
                            {
                                return false;
                            }
                            // The parameter taken from all inputs must be the current eSpace's
                            // Text basic type; a Boolean one would be rejected here although
                            // DropDownMenu accepts it.
                            ReferenceSerializableInputParameter mandatoryParameter = refWebBlk.InputParameters.FirstIfSingleOrDefault();
                            if (mandatoryParameter == null || mandatoryParameter.Type != BasicTypes.GetTextType(eSpace))
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                case LegacyIntelliWarpTemplateItem.ListSortColumnGetOrderByAction:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "List_SortColumn_GetOrderBy",
                        InstanceValidator = (IObject ac) =>
                        {
                            // Requires exactly two inputs, both of the eSpace's Text type; for
                            // example, one Text and one Integer input fails. Only the second
                            // input's name is checked.
                            ReferenceAction refAction = ac as ReferenceAction;
                            if (refAction == null || refAction.InputParameters.Count != 2 || !refAction.InputParameters.All(param => param.Type == BasicTypes.GetTextType(eSpace)))
                            {
                                return false;
                            }
                            // Second() is reached only after the count check, so exactly two
                            // elements are present.
                            if (refAction.InputParameters.Second().Name != "DefaultOrder")
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                case LegacyIntelliWarpTemplateItem.MenuGetStyle:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "Menu_GetStyle",
                        InstanceValidator = (IObject ac) =>
                        {
                            // Accepts any action with exactly 3 input parameters; the cast expects
                            // an AbstractReferenceAction.
                            return ((AbstractReferenceAction)ac).InputParameters.Count == 3;
                        }
                    };
                case LegacyIntelliWarpTemplateItem.MenuHighlightActive:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Deprecated_Menu_HighlightActive"
                    };
                case LegacyIntelliWarpTemplateItem.MobileScripts:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "MobileScripts"
                    };
                case LegacyIntelliWarpTemplateItem.PopupEditor:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Popup_Editor",
                        InstanceValidator = (IObject blk) =>
                        {
                            // The single mandatory input may be named either LinkId or
                            // LinkOrButtonWidgetId, and in both cases it must be LongInteger. The
                            // parentheses group the name test and the type test as two separate
                            // rejection reasons.
                            ReferenceSerializableInputParameter mandatoryParameter = ((ReferenceWebBlock)blk).InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
                            if (mandatoryParameter == null || ((mandatoryParameter.Name != "LinkId" && mandatoryParameter.Name != "LinkOrButtonWidgetId") || (mandatoryParameter.Type == null || mandatoryParameter.Type.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.LongInteger)))
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                case LegacyIntelliWarpTemplateItem.PopupInfoBalloon:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Popup_InfoBalloon",
                        InstanceValidator = (IObject blk) =>
                        {
                            // Stricter than PopupEditor: the mandatory input must be named LinkId,
                            // with no alternative name.
                            ReferenceSerializableInputParameter mandatoryParameter = ((ReferenceWebBlock)blk).InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
                            if (mandatoryParameter == null || mandatoryParameter.Name != "LinkId" || mandatoryParameter.Type == null || mandatoryParameter.Type.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.LongInteger)
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                // This is the only item resolved as a screen, by ScreenName inside the RichWidgets
                // flow.
                case LegacyIntelliWarpTemplateItem.PopupUpload:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        ScreenName = "Popup_Upload"
                    };
                case LegacyIntelliWarpTemplateItem.PopupUploadGetFile:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "Popup_Upload_GetFile",
                        InstanceValidator = (IObject ac) =>
                        {
                            AbstractReferenceAction refAction = (AbstractReferenceAction)ac;
                            // The single input only has to be of Structure kind; which structure
                            // it holds is not compared.
                            ReferenceGenericInputParameter mandatoryParameter = refAction.InputParameters.FirstIfSingleOrDefault();
                            if (mandatoryParameter == null || mandatoryParameter.Type == null || mandatoryParameter.Type.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.Structure)
                            {
                                return false;
                            }
                            // Recursively resolves the UploadedFile structure through the
                            // UploadFileStructure case against the current eSpace. If the module
                            // does not expose it, the candidate is rejected.
                            ReferenceStructure expectedStructure = GetTemplateReference(LegacyIntelliWarpTemplateItem.UploadFileStructure).GetStructureReference(eSpace);
                            if (expectedStructure == null)
                            {
                                return false;
                            }
                            ReferenceGenericOutputParameter optionalParameter = refAction.OutputParameters.FirstIfSingleOrDefault();
                            // The single output must be named File and typed exactly as that
                            // structure's SingletonAnonymousStructure, tying the action to the
                            // UploadedFile structure.
                            if (optionalParameter == null || optionalParameter.Name != "File" || optionalParameter.Type != expectedStructure.SingletonAnonymousStructure)
                            {
                                return false;
                            }
                            return true;
                        }
                    };
                case LegacyIntelliWarpTemplateItem.UploadFileStructure:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        StructureName = "UploadedFile"
                    };
                case LegacyIntelliWarpTemplateItem.RecentItems:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "RichWidgets",
                        BlockName = "Deprecated_RecentItems"
                    };
                case LegacyIntelliWarpTemplateItem.RecentItemAddAction:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "Deprecated_RecentItem_Add"
                    };
                case LegacyIntelliWarpTemplateItem.RecentItemRemoveAction:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ActionName = "Deprecated_RecentItem_Remove"
                    };
                // Besides its names, this reference sits in the "Private" flow and carries a fixed
                // ObjectKey parsed from the literal.
                case LegacyIntelliWarpTemplateItem.JQueryUI:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        FlowName = "Private",
                        BlockName = "RichWidgetsjQueryUI",
                        Key = ObjectKey.Parse("3MXX0z_HKkWEtDwxj977Eg")
                    };
                case LegacyIntelliWarpTemplateItem.LondonTheme:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ThemeName = "London"
                    };
                // LondonFixed carries a fixed Key in addition to its theme name, while London is
                // matched by name alone.
                case LegacyIntelliWarpTemplateItem.LondonFixedTheme:
                    return new TemplateReference
                    {
                        ESpaceName = "RichWidgets",
                        ThemeName = "LondonFixed",
                        Key = ObjectKey.Parse("GPnHxFoo40ivsAMtV+AdLQ")
                    };
                // This item and Regex_Replace point at the "Users" and "Text" modules instead of
                // RichWidgets.
                case LegacyIntelliWarpTemplateItem.User_Login:
                    return new TemplateReference
                    {
                        ESpaceName = "Users",
                        ActionName = "User_Login"
                    };
                case LegacyIntelliWarpTemplateItem.Regex_Replace:
                    return new TemplateReference
                    {
                        ESpaceName = "Text",
                        ActionName = "Regex_Replace"
                    };
                // Reached only by an enum value with no case above; the message includes the
                // item's name.
                default:
                    throw new InvalidOperationException("There's a missing case in the switch: " + item);
            }
        }

        /// <summary>
        /// Searches every descendant of the templates eSpace, not just direct children, for an
        /// action named "Template_" + name; for example, name "Login" finds "Template_Login". First
        /// throws InvalidOperationException when no action matches.
        /// </summary>
        public override AbstractUserAction GetTemplateAction(string name)
        {
            return GetTemplatesESpace().GetAllChildrenOfType<AbstractUserAction>().First(action => action.Name == "Template_" + name);
        }

        /// <summary>
        /// Looks only at direct child screens of the templates flow.
        /// </summary>
        public override WebScreen GetTemplateScreen(string name, ITheme theme)
        {
            var screens = GetTemplatesFlow().GetDirectChildrenOfType<WebScreen>();
            // For a mobile theme, "X_Mobile" is tried first and then "X" is used. A null or
            // non-mobile theme goes straight to "X", and First throws when no screen matches.
            if (theme != null && theme.Mobile)
            {
                return screens.FirstOrDefault(screen => screen.Name == name + "_Mobile") ?? screens.First(screen => screen.Name == name);
            }
            return screens.First(screen => screen.Name == name);
        }

        public override WebScreenAction GetTemplateScreenAction(string name)
        {
            // Screen actions live inside a block named "ScreenActions" in the templates flow. Both
            // lookups use First, so a missing block or action throws InvalidOperationException.
            return GetTemplatesFlow().GetDirectChildrenOfType<WebBlock>().First(block => block.Name == "ScreenActions").ScreenActions.First(screenAction => screenAction.Name == name);
        }

        public override string GetTemplateString(string name, ITheme theme)
        {
            // Template strings are stored as site properties of the templates eSpace, and the
            // property's default value supplies the text.
            var siteProperties = GetTemplatesESpace().SiteProperties;
            SiteProperty found;
            // Same mobile fallback as GetTemplateScreen: with a mobile theme, "Name_Mobile" is
            // tried first and then "Name".
            if (theme != null && theme.Mobile)
            {
                found = siteProperties.FirstOrDefault(siteProp => siteProp.Name == name + "_Mobile") ?? siteProperties.First(screen => screen.Name == name);
            }
            else
            {
                found = siteProperties.First(siteProp => siteProp.Name == name);
            }
            // The found property's DefaultValue is converted with AsTextLiteral before it is
            // returned.
            return found.DefaultValue.AsTextLiteral();
        }
    }
}
