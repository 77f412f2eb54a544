/*
 * Rewrites traditional web table, list, image, form and edit record widgets on a screen into
 * shapes the reactive model can use. Table records push their header and odd-line styles onto each
 * cell. List records redirect references to their list toward the source expression or data set.
 * Images move numeric width and height into their custom style. Forms and edit records each get a
 * local "<Name>_Record" variable, filled by an Assign node placed before each End found from the
 * preparation's Start, and matching expressions are rebound to it. A preparation with standard
 * nodes is created first when the owner has none.
 */
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Image = ServiceStudio.Model.WebWidgets.Image;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        #region Prepare

        /// <summary>
        /// Reads both style names from the table once, then writes them onto the cells in each row
        /// so each cell carries the styling directly.
        /// </summary>
        private static void PrepareTableRecordStyles(TableRecords tableRecord)
        {
            string oddRecordClass = tableRecord.OddLineStyle;
            string headerClass = tableRecord.HeaderStyle;
            // The rows are copied with ToArray before their cells are walked. Cells are typed as
            // dynamic so Style can be set on both header and data cell types through one name.
            foreach (dynamic headerCell in tableRecord.DirectChildren.ToArray().SelectMany(row => row.DirectChildren).Where(cell => cell is TableRecordsHeaderCell))
            {
                headerCell.Style = headerClass;
                // A header cell ends up as the header class, a space, then the odd-line class. For
                // example, header "Hdr" and odd "Odd" give "Hdr Odd".
                headerCell.Style += " " + oddRecordClass;
            }

            foreach (dynamic dataCell in tableRecord.DirectChildren.ToArray().SelectMany(row => row.DirectChildren).Where(cell => cell is TableRecordsDataCell))
            {
                // Data cells lose any earlier style and keep only the odd-line class.
                dataCell.Style = oddRecordClass;
            }
        }

        private static void PrepareListRecordsWidgets(AbstractWebInteractiveContentNode target)
        {
            // Copied to an array so later edits to the model cannot disturb the loop over list
            // records.
            ListRecords[] lrs = target.GetAllChildrenOfType<ListRecords>().ToArray();
            for (int i = 0; i < lrs.Length; i++)
            {
                ListRecords listRecord = lrs[i];
                AbstractExpression expression = listRecord.SourceRecordList;
                // First pass: every non-Boolean expression that refers to the list record, except
                // its own properties and zombie expressions, is reset to the text of the list
                // record's LineCount. Boolean referers are left for the second pass. The referers
                // are snapshotted because SetExpression changes them.
                foreach (AbstractExpression referer in listRecord.Referers.OfType<AbstractExpression>().Where(referer => !(referer.GetParent() is ListRecords) && !referer.IsZombie && referer.Type?.UnderlyingType != BridaNia.RuntimeCommon.TypeKind.Boolean).ToArray())
                {
                    AbstractExpression.SetExpression(referer.GetParent(), referer.AssociatedProperty, listRecord.LineCount.GetText());
                }

                // Second pass over a fresh snapshot of referers. At this point only expressions
                // left by the first pass remain.
                foreach (AbstractObject reference in listRecord.Referers.ToList())
                {
                    if (!(reference is AbstractExpression refererExpression))
                    {
                        continue;
                    }

                    // Skips expressions unless they reference both a list type and a list record,
                    // i.e. they use the record's list.
                    if (refererExpression.ReferedObjects.OfType<ListType>().IsEmpty()
                        || refererExpression.ReferedObjects.OfType<ListRecords>().IsEmpty())
                    {
                        continue;
                    }

                    // When the source expression names exactly one data set, references move
                    // straight to that data set. Otherwise text is replaced: with list record
                    // "LR1" and source "GetItems.List", each "LR1.List" becomes "GetItems.List".
                    if (!expression.ReferedObjects.OfType<DataSet>().IsSingle())
                    {
                        ReplaceTextOccurrencesFromExpression(refererExpression, $"{listRecord.Name}.List", ((BridaNia.Model.IExpression)expression).Text);
                    }
                    else
                    {
                        refererExpression.ReplaceReferencesForFindAndReplace(listRecord, expression.ReferedObjects.OfType<DataSet>().Single());
                    }
                }
            }
        }

        private static void PrepareImageWidget(AbstractWidget widget)
        {
            // Widgets that are not images are left untouched, so any widget can be passed in.
            if (widget is not Image image)
            {
                return;
            }
            // A null custom style starts as empty so the width and height updates have a string to
            // extend.
            string widgetCustomStyle = ((Image)widget).CustomStyle ?? string.Empty;

            // Only a width whose text parses as an integer moves into the style, e.g. "120"
            // becomes a width entry of 120. Expressions such as variables or "50%" fail to parse
            // and are dropped without a style entry.
            if (int.TryParse(image?.Width?.GetText(), out var intWidth))
            {
                widgetCustomStyle = EspaceUtils.UpdateCustomStyle(widgetCustomStyle, "width", intWidth);
            }

            if (int.TryParse(image?.Height?.GetText(), out var intHeight))
            {
                widgetCustomStyle = EspaceUtils.UpdateCustomStyle(widgetCustomStyle, "height", intHeight);
            }

            // Width and height are cleared even when they did not parse, so only the custom style
            // keeps any size.
            image.SetWidth((AbstractExpression)null);
            image.SetHeight((AbstractExpression)null);
            image.CustomStyle = widgetCustomStyle;
        }

        private static void PrepareForm(AbstractWidget form)
        {
            // The cast and the owner cast are not checked, so callers must pass a form owned by an
            // interactive content node.
            ServiceStudio.Plugin.Widgets.Form formWidget = form as ServiceStudio.Plugin.Widgets.Form;

            AbstractWebInteractiveContentNode targetNode = formWidget.Owner as AbstractWebInteractiveContentNode;

            // Create content node preparation and standard nodes on it if necessary
            if (targetNode.Preparation == null)
            {
                targetNode.CreatePreparation();
                targetNode.Preparation.CreateStandardNodes();
            }

            WebPreparation preparation = targetNode.Preparation;

            // Create a local variable
            LocalVariable recordVariable = new(targetNode, formWidget.Name + "_Record");

            AnonymousStructure structure = new(formWidget.OwnerESpace);

            // Only runs when the source record is an expression with a known type. For other types
            // the variable is left without a type set here.
            if (formWidget.GetSourceRecordProperty()?.EffectiveValue is AbstractExpression { Type: { } } expressionWithExpressionTypeReference)
            {
                switch (expressionWithExpressionTypeReference.Type.Type)
                {
                    // For an anonymous source, "Record" is typed as a new anonymous structure, and
                    // one attribute is created in it per source attribute with the same type and
                    // name.
                    case AnonymousStructure sourceRecordAntStructType:
                        {
                            AnonymousStructure parameterStructure = new(formWidget.OwnerESpace);
                            recordVariable.Type = structure;
                            AnonymousStructureAttribute recordVariableAttribute = new(structure, "Record")
                            {
                                Type = parameterStructure
                            };
                            structure.Attributes.Add(recordVariableAttribute);
                            foreach (AnonymousStructureAttribute sourceAtt in sourceRecordAntStructType.Attributes.ToArray())
                            {
                                AnonymousStructureAttribute recordAtomicVariableAttribute = new(parameterStructure, sourceAtt.AttributeType)
                                {
                                    Type = sourceAtt.AttributeType
                                };
                                recordAtomicVariableAttribute.SetName(sourceAtt.Name);
                            }
                            recordVariableAttribute.SetName("Record");
                            break;
                        }
                    // For an entity or structure source, "Record" is typed directly as that entity
                    // or structure.
                    case AbstractEntity or AbstractStructure:
                        recordVariable.Type = structure;
                        AnonymousStructureAttribute att = new(structure, "Record")
                        {
                            Type = expressionWithExpressionTypeReference.Type.Type
                        };
                        structure.Attributes.Add(att);
                        att.SetName("Record");
                        break;
                }
            }

            // SingleOrDefault expects one Start in the preparation. The End list is copied because
            // each iteration rewires links around its End.
            foreach (End parentEnd in preparation.Nodes.OfType<Start>().SingleOrDefault().GetEndNodesFromStartNode().ToList())
            {
                Assign assignValueWithSource = new(preparation);
                // Assign is labelled "<FormName>_Assign" and placed at the End's coordinates.
                assignValueWithSource.SetPropertyValue("Label", $"{formWidget.Name}_Assign");
                EspaceUtils.CopyNodeCoordinates(parentEnd, assignValueWithSource, true);
                Assignment assigment = new(assignValueWithSource);
                // Assigns the form's source record text to "<Variable>.Record", e.g.
                // "Form1_Record.Record", before the screen's flow ends.
                assigment.SetVariable(string.Concat(recordVariable.Name, ".Record"));
                assigment.SetValue(((BridaNia.Model.IExpression)formWidget.GetSourceRecordProperty().EffectiveValue).Text);
                // Incoming links of the End now go into the new Assign. This keeps the End as the
                // flow's terminal node after the Assign.
                parentEnd.ReplaceIncomingLinksWithNewNode(assignValueWithSource);
            }
            foreach (AbstractExpression referer in form.Referers.OfType<AbstractExpression>().ToArray())
            {
                // Only expressions whose display text contains "<FormName>.Record" are rebound;
                // other references to the form stay as they are.
                if (referer is not null && !referer.IsZombie && referer.DisplayName.Contains(formWidget.Name + ".Record"))
                {
                    referer.ReplaceReferencesForFindAndReplace(formWidget, recordVariable);
                }
            }
        }

        private static void PrepareEditRecord(AbstractWidget editRecord, AbstractWebInteractiveContentNode target)
        {
            // As in PrepareForm, the casts are not checked. The preparation used is the edit
            // record owner's, which may differ from the target argument.
            EditRecord editRecordW = editRecord as EditRecord;

            AbstractWebInteractiveContentNode targetNode = editRecordW.Owner as AbstractWebInteractiveContentNode;

            // Create content node preparation and standard nodes on it if necessary
            if (targetNode.Preparation == null)
            {
                targetNode.CreatePreparation();
                targetNode.Preparation.CreateStandardNodes();
            }

            WebPreparation preparation = targetNode.Preparation;

            // Create a local variable
            LocalVariable recordVariable = new(targetNode, editRecordW.Name + "_Record");

            AnonymousStructure structure = new(editRecordW.OwnerESpace);
            // The edit record's declared type, not its source expression, chooses the shape of the
            // variable.
            AbstractRecord sourceRecord = editRecordW.Type;

            switch (sourceRecord)
            {
                // Copies each element attribute of the anonymous type into the new structure with
                // the same type. Names are not set on these copies.
                case AnonymousStructure:
                    {
                        AnonymousStructure parameterStructure = new(editRecordW.OwnerESpace);
                        recordVariable.Type = structure;
                        AnonymousStructureAttribute att = new(structure, "Record")
                        {
                            Type = parameterStructure
                        };
                        structure.Attributes.Add(att);
                        foreach (AbstractAttribute sourceRecordAtt in sourceRecord.GetElementAttributes().ToArray())
                        {
                            AnonymousStructureAttribute antAttribute = new(parameterStructure, sourceRecordAtt.AttributeType)
                            {
                                Type = sourceRecordAtt.AttributeType
                            };
                            parameterStructure.Attributes.Add(antAttribute);
                        }
                        att.SetName("Record");
                        break;
                    }
                // For an entity or structure, "Record" wraps one attribute named after that record
                // and typed as it. The data path is then "<Variable>.Record.<RecordName>".
                case AbstractEntity or AbstractStructure:
                    {
                        AnonymousStructure parameterStructure = new(editRecordW.OwnerESpace);
                        recordVariable.Type = structure;
                        AnonymousStructureAttribute att = new(structure, "Record")
                        {
                            Type = parameterStructure
                        };
                        structure.Attributes.Add(att);
                        AnonymousStructureAttribute recordVariableAttribute = new(parameterStructure, sourceRecord.Name)
                        {
                            Type = sourceRecord
                        };
                        parameterStructure.Attributes.Add(recordVariableAttribute);
                        att.SetName("Record");
                        break;
                    }
            }

            // Ends are looked up before the null check but only listed and rewired when a source
            // record exists.
            IEnumerable<End> parentEnds = preparation.Nodes.OfType<Start>().SingleOrDefault().GetEndNodesFromStartNode();
            if (editRecordW.SourceRecord != null)
            {
                string sourceRecordString = recordVariable.Name + ".Record";
                foreach (End parentEnd in parentEnds.ToList())
                {
                    Assign assignValueWithSource = new(preparation);
                    assignValueWithSource.SetPropertyValue("Label", $"{editRecordW.Name}_Assign");
                    EspaceUtils.CopyNodeCoordinates(parentEnd, assignValueWithSource, true);
                    Assignment assigment = new(assignValueWithSource);
                    assigment.SetVariable(sourceRecordString);
                    assigment.SetValue(((BridaNia.Model.IExpression)editRecordW.SourceRecord).Text);
                    parentEnd.ReplaceIncomingLinksWithNewNode(assignValueWithSource);
                }
                // The edit record is rebound to read from the new variable, so it now shows the
                // value assigned in the preparation.
                editRecordW.SetSourceRecord(sourceRecordString);
            }
            foreach (AbstractExpression referer in editRecord.Referers.OfType<AbstractExpression>().ToArray())
            {
                if (referer is not null && !referer.IsZombie && referer.DisplayName.Contains(editRecordW.Name + ".Record"))
                {
                    referer.ReplaceReferencesForFindAndReplace(editRecordW, recordVariable);
                }
            }

            // Runs after the variable and references are in place, passing the target node given
            // by the caller.
            ChangeValidCheckToChildsValidCheck(target, editRecordW);
        }
        
        #endregion
    }
}
