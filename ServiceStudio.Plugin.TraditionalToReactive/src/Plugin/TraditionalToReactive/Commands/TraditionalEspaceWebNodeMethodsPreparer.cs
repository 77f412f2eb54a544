/*
 * Rewrites the widgets of a traditional web screen or block in place, ahead of a reactive
 * conversion. PrepareWidgets first runs whole-subtree passes for rich-widget header cells, table
 * records and list records. It then walks a snapshot of every widget, normalizes its extended
 * properties and sends it to a preparer chosen by its type. Many of these steps edit expressions
 * as text: ReplaceTextOccurrencesFromExpression reads an expression's text, substitutes a
 * substring and writes the result back through AbstractExpression.SetExpression on the
 * expression's parent and property. ReplaceAllBlockRuntimeIdExpressions is a separate entry point
 * that works on a single WebBlock.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Plugin.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Argument;
using ExtensionMethods = ServiceStudio.Plugin.TraditionalToReactive.Helpers.ExtensionMethods;
using Image = ServiceStudio.Model.WebWidgets.Image;
using IObjectWithExtendedProperties = ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        private const string LocalPrefix = "Local_";
        private const string OutputAssignSuffix = "OutputAssign";
        private const string InputAssignSuffix = "InputAssign";
        private const string AggregateAssignName = "Set Aggregate Inputs";
        private const string ExecuteActionAssignName = "Set Execute Action Outputs";
        private const string NotifyEventName = "Notify";
        private const string ExecuteActionSuffix = "_Execution";
        private const string StartIndexBeforeRefreshAssignLabel = "Get current StartIndex before refresh";

        /// <summary>
        /// The subtree passes run before the per-widget loop, so that loop's snapshot already
        /// reflects their changes to the tree.
        /// </summary>
        internal static void PrepareWidgets(AbstractWebInteractiveContentNode target)
        {
            PrepareRichWidgets(target);
            PrepareTableRecordsWidgets(target);
            PrepareListRecordsWidgets(target);

            // ToList takes a snapshot, so deleting and inserting widgets inside the loop does not
            // change the sequence being walked. Block instances created here as replacements are
            // not visited again.
            foreach (var widget in target.AllWidgets.ToList())
            {
                // This runs for every widget before the type dispatch. As a result, an inline
                // expression's extended properties are already normalized when
                // PrepareExpressionWidget serializes them.
                PrepareExtendedProperties(widget);
                switch (widget)
                {
                    case Image:
                        PrepareImageWidget(widget);
                        break;
                    
                    case Input:
                        PrepareInputWidget(widget);
                        break;

                    case CheckBox:
                        PrepareCheckBoxWidget(widget);
                        break;

                    case Form:
                        PrepareForm(widget);
                        break;

                    case EditRecord:
                        PrepareEditRecord(widget, target);
                        break;

                    case ShowRecord:
                        PrepareShowRecord(widget, target);
                        break;


                    case InlineExpression:
                        PrepareExpressionWidget(widget);
                        break;

                    case WebBlockInstance:
                        PrepareWebBlockInstanceWidget(widget);
                        break;

                    case ComboBox:
                        PrepareComboBoxWidget(widget);
                        break;

                    case InputFilename inputFilename:
                        PrepareInputFilename(inputFilename, target);
                        break;

                }
            }
        }

        private static void PrepareComboBoxWidget(AbstractWidget widget)
        {
            var comboBox = (ComboBox)widget;
            // An unnamed combo box gets the fixed name "ComboBox". A combo box that already has a
            // name keeps it.
            if (comboBox.Name.IsNullOrEmpty())
            {
                comboBox.SetName("ComboBox");
            }
        }

        /// <summary>
        /// Makes sure the eSpace has an UploadedFileTemp structure and creates a local variable of
        /// that type in the owner node. It then rewrites expressions that read the upload widget's
        /// fields so they read the variable instead. For example, with an input named Upload1,
        /// "Upload1.Type" becomes "Upload1File.Filetype".
        /// </summary>
        private static void PrepareInputFilename(AbstractWidget inputFilename, AbstractWebInteractiveContentNode target)
        {
            var input = (InputFilename)inputFilename;
            var owner = input.Owner as AbstractWebInteractiveContentNode;
            var espace = input.OwnerESpace;
            // The lookup is by name, so every file input in the eSpace shares one structure and it
            // is created only once. A structure that already exists is reused without checking its
            // attributes.
            var structure = espace.Structures.FirstOrDefault(s => s.Name == "UploadedFileTemp");
            if (structure == null)
            {
                structure = new Structure(espace, "UploadedFileTemp");
                var structureAttributeContent = new StructureAttribute(structure, "Content")
                {
                    Type = BasicTypes.GetBinaryDataType(espace)
                };
                structure.Attributes.Add(structureAttributeContent);

                var structureAttributeFilename = new StructureAttribute(structure, "Filename")
                {
                    Type = BasicTypes.GetTextType(espace)
                };
                structure.Attributes.Add(structureAttributeFilename);

                var structureAttributeType = new StructureAttribute(structure, "Filetype")
                {
                    Type = BasicTypes.GetTextType(espace)
                };
                structure.Attributes.Add(structureAttributeType);
            }
            
            // A new local variable is created on each call, named after the input with "File"
            // appended.
            var localVar = new LocalVariable(owner, input.Name + "File") { Type = structure };

            // Two labels keep their attribute name, but the widget's "Type" maps to the
            // structure's "Filetype" attribute.
            foreach (var attribute in new[] {
                (Label: "Content", Value: $"{localVar.Name}.Content"),
                (Label: "Filename", Value: $"{localVar.Name}.Filename"),
                (Label: "Type", Value: $"{localVar.Name}.Filetype")
            })
            {
                var label = attribute.Label;
                var value = attribute.Value;
                var expressionToReplace = input.Name + "." + label;
                // The referers are copied first because rewriting an expression can change the
                // input's referer list. Zombie expressions are skipped.
                foreach (var reference in input.Referers.OfType<AbstractExpression>().ToArray())
                {
                    if (reference != null && !reference.IsZombie)
                    {
                        var referenceText = reference.GetText();
                        if (referenceText != null && referenceText.Contains(expressionToReplace))
                        {
                            ReplaceTextOccurrencesFromExpression(reference, expressionToReplace, value);
                        }
                    }
                }
            }
        }
        private static void PrepareExtendedProperties(AbstractWidget widget)
        {
            if (widget is IObjectWithExtendedProperties widgetWithExtendedProperties)
            {
                foreach (var extendedProperty in widgetWithExtendedProperties.ExtendedProperties)
                {
                    // A missing value becomes the empty text literal. When the display name
                    // contains "LineCount" (an ordinal, case-sensitive check), every "LineCount"
                    // in the text becomes "Count", so "Table1.LineCount" turns into
                    // "Table1.Count".
                    if (extendedProperty.Value == null) 
                    {
                        extendedProperty.SetValue("\"\"");
                    }
                    else if (extendedProperty.Value.DisplayName.Contains("LineCount", StringComparison.Ordinal))
                    {
                        ReplaceTextOccurrencesFromExpression(extendedProperty.Value, "LineCount", "Count");
                    }
                }
            }
        }

        /// <summary>
        /// Only unescaped inline expressions are handled. Each one is replaced by an instance of
        /// the reference block the eSpace returns, placed in the same parent. Each input argument
        /// is filled by parameter name, and any argument the block lacks is skipped.
        /// </summary>
        private static void PrepareExpressionWidget(AbstractWidget widget)
        {
            if (widget is InlineExpression inlineExpressionWidget && !inlineExpressionWidget.EscapeContent)
            {
                var oldName = inlineExpressionWidget.Name;
                var replacementWidget = new WebBlockInstance(inlineExpressionWidget.Parent, "");
                // The index is read while the original widget still exists, before it is deleted
                // further down.
                replacementWidget.MoveToNewAbsoluteIndex(inlineExpressionWidget.GetIndexInParentSequence());
                replacementWidget.SourceWebBlock = inlineExpressionWidget.OwnerESpace.GetOrCreateTraditionalUnescapedExpression_ReferenceWebBlock();

                // update the Expression
                var inputArgument = replacementWidget.InputArguments.FirstOrDefault(x => x.ParameterName == "expressionContent");
                if (inputArgument != null)
                {
                    // The expression text is copied as-is. If the widget has no value, null is
                    // passed.
                    ValuePropertyDescriptor.SetValue(inputArgument, inlineExpressionWidget.Value?.GetText());
                }

                // update the style
                var styleArgument = replacementWidget.InputArguments.FirstOrDefault(x => x.ParameterName == "styleClasses");
                if (styleArgument != null && inlineExpressionWidget.Style != null)
                {
                    // The style is wrapped in quotes so the argument receives it as a text
                    // literal.
                    ValuePropertyDescriptor.SetValue(styleArgument, inlineExpressionWidget.Style.SurroundedInQuotes());
                }

                // update the replace webblock option
                var replaceWebBlockArgument = replacementWidget.InputArguments.FirstOrDefault(x => x.ParameterName == "replaceWebblock");
                var parentType = inlineExpressionWidget.Parent?.GetType();
                if (replaceWebBlockArgument != null)
                {
                    // This is an exact type comparison, so subclasses do not match. In both cases
                    // the argument is set to bool's "False". Any other parent leaves the argument
                    // at its default.
                    if (parentType == typeof(IfBranch) || parentType == typeof(ListRecords))
                    {
                        // IfBranch never replaces childs, and the List Records also doesn't since it just repeats the block.
                        ValuePropertyDescriptor.SetValue(replaceWebBlockArgument, false.ToString());
                    }
                }


                // update the extended properties
                var extendedPropertiesArgument = replacementWidget.InputArguments.FirstOrDefault(x => x.ParameterName == "extendedPropertiesJson");
                if (extendedPropertiesArgument != null && !inlineExpressionWidget.ExtendedProperties.IsEmpty())
                {
                    // Builds a text-literal expression holding a JSON array. The literal is closed
                    // around each EncodeJavascript call, so values are encoded at runtime. A
                    // property named title with value "Hi" gives "[{""Name"":""title"",
                    // ""Value"":"""+EncodeJavascript("Hi")+"""}]".
                    string extendedProperties = "\"[";
                    foreach (var extendedProperty in inlineExpressionWidget.ExtendedProperties.ToArray())
                    {
                        extendedProperties += "{";
                        extendedProperties += "\"\"Name\"\":\"\"" + extendedProperty.AttributeName + "\"\", \"\"Value\"\":\"\"\"+EncodeJavascript(" + extendedProperty.Value.GetText() + ")+\"\"\"";
                        extendedProperties += "},";
                    }

                    // Strips the comma after the last object. The list is known to be non-empty
                    // here, so at least one object was written.
                    extendedProperties = extendedProperties.TrimEnd(',');
                    extendedProperties += "]\"";
                    ValuePropertyDescriptor.SetValue(extendedPropertiesArgument, extendedProperties);
                }

                // The original is deleted before SetName, so the replacement takes the old name
                // only after the original no longer holds it. An unnamed expression gets
                // "AnonymousUnescapedExpr".
                inlineExpressionWidget.Delete();
                replacementWidget.SetName(oldName.IsNullOrEmpty() ? "AnonymousUnescapedExpr" : oldName);
                var webBlockIDArgument = replacementWidget.InputArguments.FirstOrDefault(x => x.ParameterName == "webBlockID");
                if (webBlockIDArgument != null)
                {
                    // This is set after naming because it refers to the replacement's own name,
                    // for example "Expr1.Id".
                    ValuePropertyDescriptor.SetValue(webBlockIDArgument, replacementWidget.Name + ".Id");
                }
            }
        }

        /// <summary>
        /// For each instance of the block with the given key that sits inside a table header cell,
        /// copies the text of its Column argument into a RichWidgetListSortColumn extended property
        /// on that cell. A cell that already has the property is left alone, so the first instance
        /// found in a cell wins. If there is no Column argument, the property is set to an empty
        /// string.
        /// </summary>
        private static void PrepareRichWidgets(AbstractWebInteractiveContentNode target)
        {
            foreach (var richWidget in target.GetAllChildrenOfType<WebBlockInstance>()
                .Where(wb => ExtensionMethods.IsWebBlockReferenceOf(wb, "+rKmPheaNoRKwi7NwfmJGg")).ToArray())
            {

                var columnArgument = richWidget.Arguments.Where(a => a.DisplayName == "Column").FirstIfSingleOrDefault();

                var cell = richWidget.FindParent<TableRecordsHeaderCell>();
                if (cell != null && !cell.ExtendedProperties.Any(ep => ep.AttributeName == "RichWidgetListSortColumn"))
                {
                    var extendedProperty = new ExtendedProperty(cell);
                    extendedProperty.AttributeName = "RichWidgetListSortColumn";
                    extendedProperty.SetValue(columnArgument?.Value.GetText() ?? string.Empty);
                }
            }
        }
        /// <summary>
        /// For each table records widget, three steps run in order. First, expressions inside
        /// nested TableRecords that point at it are replaced by its LineCount text. Next,
        /// list-typed references to it are redirected to its source. Finally, its styles are
        /// prepared.
        /// </summary>
        private static void PrepareTableRecordsWidgets(AbstractWebInteractiveContentNode target)
        {
            var allTableRecords = target.GetAllChildrenOfType<TableRecords>().ToArray();
            for (var i = 0; i < allTableRecords.Length; i++)
            {
                var tableRecord = allTableRecords[i];
                // The source expression is read before any rewriting, so it is the value the table
                // had on entry.
                var oldRecordList = tableRecord.SourceRecordList;

                foreach (var childTablelRecords in tableRecord.Referers.OfType<AbstractExpression>().Where(e => e.GetParent() is TableRecords)
                            .ToArray())
                    AbstractExpression.SetExpression(childTablelRecords.GetParent(), childTablelRecords.AssociatedProperty, tableRecord.LineCount.GetText());

                // Takes a copy because redirecting references changes the table's referers.
                foreach (var referer in tableRecord.Referers.ToList())
                {
                    if (referer is AbstractExpression expression
                        && !expression.ReferedObjects.OfType<ListType>().IsEmpty() && !expression.ReferedObjects.OfType<TableRecords>().IsEmpty())
                    {
                        // If the source refers to exactly one DataSet, the references are
                        // retargeted to that DataSet object. Otherwise the text is substituted
                        // instead, so with source "GetUsers.List", "Table1.List.Current" becomes
                        // "GetUsers.List.Current".
                        if (oldRecordList.ReferedObjects.OfType<DataSet>().IsSingle())
                        {
                            expression.ReplaceReferencesForFindAndReplace(tableRecord,
                                oldRecordList.ReferedObjects.OfType<DataSet>().Single());
                        }
                        else
                        {
                            ReplaceTextOccurrencesFromExpression(expression, tableRecord.Name + ".List", oldRecordList.GetText());
                        }
                    }
                }
                PrepareTableRecordStyles(tableRecord);
            }

        }

        /// <summary>
        /// string.Replace swaps every occurrence using an ordinal, case-sensitive match. If the
        /// text or either argument is null, nothing is written. The new text is stored on the
        /// parent's property rather than by mutating the expression object.
        /// </summary>
        private static void ReplaceTextOccurrencesFromExpression(AbstractExpression expression, string oldValue, string newValue)
        {
            var expressionValue = expression.GetText();
            if (expressionValue != null && oldValue != null && newValue != null)
            {
                expressionValue = expressionValue.Replace(oldValue, newValue);
                AbstractExpression.SetExpression(expression.GetParent(), expression.AssociatedProperty, expressionValue);
            }
        }

        /// <summary>
        /// Prefixes every "Name.RuntimeId" reference to the block, so "Header.RuntimeId" becomes
        /// "UnsupportedInReactiveHeader.RuntimeId". The search is an ordinal substring match.
        /// </summary>
        internal static void ReplaceAllBlockRuntimeIdExpressions(WebBlock target)
        {
            var blockRuntimeId = target.Name + ".RuntimeId";
            var unsupportedBlockRuntimeId = "UnsupportedInReactive" + blockRuntimeId;
            var referers = target.ReferersOfType<AbstractExpression>().Where(r => r.GetText().Contains(blockRuntimeId, StringComparison.Ordinal)).ToList();
            foreach (var referer in referers.ToList())
            {
                // Each matching referer is cast to ParsedExpression before its text is rewritten.
                ReplaceTextOccurrencesFromExpression((ParsedExpression)referer, blockRuntimeId, unsupportedBlockRuntimeId);
            }
        }
    }
}
