/*
 * Builds the widgets and expressions used when an entity attribute is dropped onto a screen.
 * CreateShowWidget first gets the attribute's expression from
 * GetAttributeExpressionAndCreateDataSourcesIfNeeded. It then picks one widget: an If widget with
 * true and false images for Boolean attributes, a database Image for Record attributes, or an
 * inline expression that may be wrapped in an email or phone link. CreateComboBox binds a combo
 * box to the entity's label attribute and may create a data set for it.
 * GetAttrExpressionAndEnsureDataSourceExists works out the compound attribute name and can add
 * sources and joins to the data set's table, then updates Record List to Excel nodes.
 * FormatExprBasedOnSeparatorSiteProperties wraps numeric expressions in a format call.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Commands.Properties;
using ServiceStudio.Commands;
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation.Enumerations;
using ITheme = ServiceStudio.Model.Interfaces.ITheme;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
using ImageType = BridaNia.Model.Implementation.Enumerations.ImageType;

namespace ServiceStudio.DragDrop
{
    public sealed partial class LegacyWidgetDropHandler : OverDropTargetAbstractDropHandler<LegacyWidgetDropHandler, AbstractWidget>
    {
        /// <summary>
        /// Returns the top widget created under parent, and also gives back the attribute
        /// expression through the out parameter. The caller places the widget; this method only
        /// creates it in parent and fills in its properties. For Record attributes the out
        /// expression is cut down to a prefix (see below).
        /// </summary>
        private static AbstractWidget CreateShowWidget(ITheme theme, IServerContentNodeKind contentNodeKind, IObject parent, IWidget compositeWidget, AbstractAttribute attribute, AbstractAttribute parentAttribute, IBaseAggregatorPresenter aggregator, out string attributeExpression, IWidgetDataSource dataSource = null)
        {
            // The expression is computed before any widget is made because every branch uses it.
            // Any data sources it needs are created at this point, even if a later branch fails.
            attributeExpression = GetAttributeExpressionAndCreateDataSourcesIfNeeded(compositeWidget, attribute, parentAttribute, false, theme, contentNodeKind, aggregator, dataSource, true);

            // Boolean images are used only outside record-list composites, with TableRecords as
            // the one record list allowed. Other cases fall through to the Record check and then
            // to the expression widget.
            if ((!(compositeWidget is IRecordListCompositeWidget)) || compositeWidget is TableRecords) //Add if widget only for normal attributes and table records
            {
                // A null theme or a non-Boolean type skips the image case completely.
                if (attribute.AttributeType.UnderlyingType == TypeKind.Boolean && theme != null)
                {
                    if (theme.TrueImage != null || theme.FalseImage != null)
                    {
                        // Non-web content node kinds fall through to the plain expression widget,
                        // even when the theme has images.
                        if (contentNodeKind is IServerWebContentNodeKind)
                        {
                            var ifWidget = (IIfWidget)contentNodeKind.IfWidgetKind.CreateInstanceInParent(parent.AsAbstractObject);
                            // Single() requires the If widget kind to expose exactly one
                            // expression property descriptor; zero or several throw. The condition
                            // is the attribute expression itself.
                            ifWidget.AsAbstractObject.Properties.OfType<IExpressionPropertyDescriptor>().Single().AsPropertyDescriptor.SetValue(ifWidget, attributeExpression);
                            if (theme.TrueImage != null)
                            {
                                // Each branch gets an image only if the theme defines one, so a
                                // theme with only TrueImage leaves the false branch empty.
                                var image = new ServiceStudio.Model.WebWidgets.Image((IParent<AbstractTopLevelWidget>)ifWidget.TrueBranch, null);
                                image.ActualImage = theme.TrueImage;
                            }

                            if (theme.FalseImage != null)
                            {
                                var image = new ServiceStudio.Model.WebWidgets.Image((IParent<AbstractTopLevelWidget>)ifWidget.FalseBranch, null);
                                image.ActualImage = theme.FalseImage;
                            }

                            return ifWidget.AsAbstractWidget;
                        }
                    }
                }
            }

            // A Record-typed attribute is shown as a picture taken from the database instead of as
            // text.
            if (attribute.AttributeType.UnderlyingType == TypeKind.Record)
            {
                // The image goes directly into parent unless a list-item layout below says
                // otherwise.
                IParent<AbstractTopLevelWidget> imageActualParent = (IParent<AbstractTopLevelWidget>)parent;
                // Starts at parent if it is a Container, otherwise at its nearest Container
                // ancestor. It then climbs until it finds one styled "ListItem"; the result is
                // null if there is none.
                Container parentContainer = parent as Container ?? parent.AsAbstractObject.FindParent<Container>();
                while (parentContainer != null && parentContainer.Style != "ListItem")
                {
                    parentContainer = parentContainer.FindParent<Container>();
                }
                IEnumerable<AbstractWidget> children = parentContainer == null ? Enumerable.Empty<AbstractWidget>() : parentContainer.GetDirectChildrenOfType<AbstractWidget>();

                // When the list item holds exactly one child, a "ListItemContent" container, a new
                // container is inserted before it. The width is split 15% for the picture and 85%
                // for the content, and the image goes into the new container.
                if (children.Count() == 1 && children.First() is Container container && container.Style == "ListItemContent")
                {
                    var pictureAreaContainer = new Container(parentContainer, null);
                    pictureAreaContainer.MoveBeforeSibling(container);
                    pictureAreaContainer.Width = "15%";
                    container.Width = "85%";
                    imageActualParent = pictureAreaContainer;
                }

                var image = new ServiceStudio.Model.WebWidgets.Image(imageActualParent, null);
                // The attribute's parent must be an AbstractEntity, or the cast throws. The
                // default image comes from the source entity linked to that picture entity.
                AbstractImage actualImage = PictureEntityCommands.GetPictureEntityDefaultImage(PictureEntityCommands.GetSourceEntityFromPictureEntity((AbstractEntity)((AbstractObject)attribute).GetParent()));
                image.ActualImage = actualImage;
                image.Type = ImageType.Database;
                image.Attribute = (AbstractEntityAttribute)attribute;
                // Keeps everything up to and including the last dot, so "X.Picture" becomes "X.",
                // giving "X.Id" and "X." plus the filename attribute name. With no dot,
                // LastIndexOf returns -1 and the prefix is empty, giving just "Id". The shortened
                // prefix is also what the caller receives.
                attributeExpression = attributeExpression.Substring(0, attributeExpression.LastIndexOf('.') + 1);
                image.SetEntityIdentifier(attributeExpression + "Id");
                image.SetFilename(attributeExpression + CommandConstants.PictureEntityFilenameAttributeName);
                image.Style = "RecordPicture";

                return image;
            }

            // This is the default case: an inline expression widget whose default property holds
            // the attribute expression.
            IInlineExpressionWidget widget = (IInlineExpressionWidget)contentNodeKind.ExpressionWidgetKind.CreateInstanceInParent(parent.AsAbstractObject);

            widget.AsAbstractObject.DefaultProperty.SetValue(widget, attributeExpression);

            if (contentNodeKind is IServerWebContentNodeKind webKind)
            {
                INonReferenceLinkWidget linkWidget = null;
                // Email detection compares against the eSpace's Email basic type. The link is
                // created only if GetExternalSite returns a site; otherwise the plain expression
                // widget is returned.
                if (attribute.AttributeType == BasicTypes.GetEmailType(attribute.OwnerESpace))
                {
                    WebExternalSite emailSite = attribute.OwnerESpace.GetExternalSite();
                    if (emailSite != null)
                    {
                        // EncloseIn wraps the existing expression widget, so the returned link
                        // contains it rather than replacing it.
                        linkWidget = (INonReferenceLinkWidget)((IWidget)widget).AsAbstractWidget.EncloseIn(webKind.LinkWidgetKind);
                        AbstractSubmitWidgetOnClickEvent onClick = linkWidget.GetOnClickEvent();
                        onClick.Destination = emailSite;
                        // Single() assumes the external site's click event has exactly one
                        // argument. That argument becomes "mailto:" followed by the attribute
                        // value.
                        onClick.Arguments.Single().SetValue("\"mailto:\" + " + attributeExpression);
                        // The link is hidden when the value is empty text, so empty rows show no
                        // dead link.
                        linkWidget.SetVisible(attributeExpression + " <> \"\"");
                    }
                }
                else if (theme != null && theme.Mobile && attribute.AttributeType == BasicTypes.GetPhoneNumberType(attribute.OwnerESpace) && !(compositeWidget is ListRecords))
                {
                    WebExternalSite phoneSite = attribute.OwnerESpace.GetExternalSite();
                    if (phoneSite != null)
                    {
                        linkWidget = (INonReferenceLinkWidget)((IWidget)widget).AsAbstractWidget.EncloseIn(webKind.LinkWidgetKind);
                        AbstractSubmitWidgetOnClickEvent onClick = linkWidget.GetOnClickEvent();
                        onClick.Destination = phoneSite;
                        onClick.Arguments.Single().SetValue("\"tel:\" + " + attributeExpression);
                        linkWidget.SetVisible(attributeExpression + " <> \"\"");
                    }
                }
                // If neither link case applied, linkWidget stays null and the bare expression
                // widget is returned.
                if (linkWidget != null)
                {
                    return ((IWidget)linkWidget).AsAbstractWidget;
                }
            }
            return ((IWidget)widget).AsAbstractWidget;
        }

        /// <summary>
        /// Creates the combo box under parent with the given name and binds its variable to
        /// expression. It adds a special "-" entry valued "0". The source attribute is chosen from
        /// entity's label as described below.
        /// </summary>
        private static ComboBox CreateComboBox(IBaseAggregatorPresenter aggregator, IParent<AbstractTopLevelWidget> parent, AbstractAttribute attribute, string name, string expression, AbstractEntity entity)
        {
            // The source parent defaults to the entity's singleton anonymous structure field; it
            // is replaced only when a data set is created below.
            ComboBox comboBox = new(parent, name)
            {
                SourceAttributeParent = entity.SingletonAnonymousStructureField
            };

            if (attribute != null)
            {
                // Mandatory is stored as the expression text "True" or "False". A null attribute
                // leaves the default.
                comboBox.SetMandatory(attribute.IsMandatory ? "True" : "False");
            }

            // Reverses GetSelfAndAllExtendedEntities and takes the first entity that has a label
            // or a first small text attribute. If there is none, label is null and no source
            // attribute is set.
            AbstractEntityAttribute label = entity.GetSelfAndAllExtendedEntities()
                .Reverse()
                .Select(ent => ent.GetLabelOrFirstSmallTextAttribute())
                .Where(attr => attr != null)
                .FirstOrDefault();
            if (label != null)
            {
                // If the label belongs to entity itself, SourceAttribute is set only when it
                // differs from entity.GetLabel(). When it is that label, the combo box's default
                // source attribute is kept.
                if (label.GetParent() == entity)
                {
                    if (entity.GetLabel() != label)
                    {
                        comboBox.SourceAttribute = label;
                    }
                }
                else
                {
                    // A label from another entity needs a data set that joins that entity.
                    // AndCheckNotNull requires the combo box to sit inside a composite widget.
                    ICompositeWidget compositeWidgetAncestor = comboBox.FindParentOrSelf<ICompositeWidget>().AndCheckNotNull();

                    // The data set is created for entity with only the label attribute. On failure
                    // the combo box keeps its default source.
                    if (CreateDataSetCommands.TryCreateDataSet(QueryById.No, null, compositeWidgetAncestor.Owner!, compositeWidgetAncestor, aggregator, false, false, out AbstractDataSet dataSet, out string compoundName, entity, label.ToEnumerable()))
                    {
                        // The record list is the new data set's ".List". Its element type must be
                        // an AnonymousStructure, or the cast throws. Single() then needs exactly
                        // one attribute typed as the label's entity to serve as the source parent.
                        comboBox.SetSourceRecordList(compoundName + ".List");
                        comboBox.SourceAttribute = label;
                        AnonymousStructure structure = (AnonymousStructure)comboBox.SourceRecordList.GetRecordListElementType();
                        comboBox.SourceAttributeParent = structure.Attributes.Single(attr => attr.Type == label.GetParent());
                    }
                }
            }

            comboBox.SetVariable(expression);
            // A special list entry labeled "-" with value "0" is added to every combo box,
            // whichever label branch ran.
            SpecialListEntry item = new(comboBox);
            item.Label = "-";
            item.Value = "0";

            return comboBox;
        }

        /// <summary>
        /// Get the expression for a given attribute in a widget, creating the necessary data sources if needed.
        /// </summary>
        ///<param name="createDataSourcesIfNeeded">If true, the method will create data sources that are needed for the attribute but are not present in current data set.</param>
        ///<param name="dataSet">
        ///  In most cases is the DataSet of the composite weidget whose record list is the original one onto which the widget composite will be bound.
        ///  For example if we are dropping a master record attribute we need to pass the data set of the composite widget which originated the selected master record.
        ///</param>
        public static string GetAttrExpressionAndEnsureDataSourceExists(ITheme theme, IWidgetOwner owner, IWidget widget, AbstractDataSet dataSet, IServerContentNodeKind contentNodeKind, IBaseAggregatorPresenter aggregator, AbstractAttribute attribute, bool forEdit, bool forList, bool createDataSourcesIfNeeded)
        {
            // With no widget, or no data source element type, the type is null; this case is then
            // treated as embedded in an anonymous structure.
            AbstractType dataSourceType = widget == null ? null : widget.AsAbstractWidget.TryGetDataSourceElementType();
            // For example, a parent record field named "Customer" and attribute "Name" give
            // "Customer.Name". A named record data source gives just "Name".
            bool embeddedInAnonymous = dataSourceType == null || (dataSourceType is AnonymousStructure || (widget is ISingleRecordTable));
            // When forEdit is set, or the attribute is not an entity attribute, attr is null. The
            // method then returns the simple compound name with no data source work and no Excel
            // updates.
            var attr = forEdit ? null : attribute as AbstractEntityAttribute;

            string compoundName;
            if (embeddedInAnonymous)
            {
                compoundName = attribute.ParentRecord.SingletonAnonymousStructureField.Name + "." + attribute.Name;
            }
            else
            {
                compoundName = attribute.Name;
            }

            if (attr != null)
            {
                AbstractEntity entity = attr.GetParent();
                // A null dataSet means no table, so nothing can be added and only the names are
                // computed.
                var table = dataSet == null ? null : dataSet.Table;

                AddSource addEntityOp = null;

                if (dataSet != null)
                {
                    // This is the existing AddSource for the attribute's own entity, if any. A
                    // null value later marks the entity as missing from the table.
                    addEntityOp = table.GetAddSourceOperation(entity);
                }

                AbstractEntity extendedEntity = entity.TryGetExtendedEntity();

                AbstractEntityAttribute referedAttribute = attr.GetLabelOrFirstTextAttributeForReferedEntity();
                if (referedAttribute != null)
                {
                    // It is a foreign identifier
                    AbstractEntity referedEntity = referedAttribute.GetParent();

                    //Add an alias suffix if the table has same entity already
                    int refCount = 0;
                    if (table != null)
                    {
                        // Counts how many times the table already adds the referred entity, to
                        // choose an alias suffix.
                        refCount = table.TableOperations.OfType<AddSource>().Where(op => op.Source == referedEntity).Count();
                    }
                    else if (widget is ICompositeWidget w && w.ElementType is AnonymousStructure structure)
                    {
                        // In an anonymous structure the first matching attribute is the normal
                        // one, hence the minus one.
                        refCount = structure.Attributes.Where(attr => attr.Type == referedEntity).Count() - 1; //first occurrence does not count
                    }

                    // A count of 0 gives no suffix; a count of 1 gives "_2", so a second join of
                    // entity E yields "E_2.Name".
                    string suffix = (refCount == 0 ? "" : "_" + (refCount + 1).ToString());

                    if (table != null)
                    {
                        // Looks up the join already made for this particular foreign key
                        // attribute.
                        AddSource foreignEntityAddOp = table.GetAddSourceOperationForForeignEntity(referedEntity, attribute);

                        if (createDataSourcesIfNeeded)
                        {
                            AbstractEntity masterEntity = dataSet.GetMasterEntity();
                            // The attribute's entity is added only when it extends the master
                            // entity and is not yet in the table. The flag passed says whether it
                            // is the master itself.
                            if (extendedEntity == masterEntity && addEntityOp == null)
                            {
                                addEntityOp = table.AddDataSourceAndDependencies(entity, entity == masterEntity);

                                // Every automatic source addition starts the stars animation on
                                // the data set's parent and registers an IntelliWarp create
                                // operation.
                                aggregator.StartStarsAnimation(((IObject)dataSet.Parent).AsAbstractObject);
                                LegacyIntelliWarpModelExtensions.RegisterIntelliwarpOperation(aggregator, LegacyIntelliWarpOperationType.Create, AbstractTableOperationKind<AddSource.Kind>.Instance);
                            }

                            if (foreignEntityAddOp == null)
                            {
                                // Joins the referred entity through this foreign key attribute
                                // when no such join exists yet.
                                foreignEntityAddOp = table.AddReferredEntity(referedEntity, attribute);

                                aggregator.StartStarsAnimation(((IObject)dataSet.Parent).AsAbstractObject);
                                LegacyIntelliWarpModelExtensions.RegisterIntelliwarpOperation(aggregator, LegacyIntelliWarpOperationType.Create, AbstractTableOperationKind<AddSource.Kind>.Instance);
                            }
                        }
                        if (foreignEntityAddOp != null)
                        {
                            // Single() requires exactly one preview entry for the referred
                            // attribute. Marking it visible makes the data set output that column.
                            foreignEntityAddOp.AttributesInPreview.Single(attr => attr.Attribute == referedAttribute).IsVisible = true;
                            // The table's alias prefix is preferred. The name-plus-suffix form is
                            // used only when no join exists, for example when
                            // createDataSourcesIfNeeded is false.
                            compoundName = table.PrefixWithAlias(foreignEntityAddOp, referedAttribute.Name);
                        }
                        else
                        {
                            compoundName = referedEntity.Name + suffix + "." + referedAttribute.Name;
                        }
                    }
                    else
                    {
                        compoundName = referedEntity.Name + suffix + "." + referedAttribute.Name;
                    }

                    // Update RecordListExcel Nodes
                    UpdateRecordListToExcelNodes(owner, compoundName);
                }
                else
                {
                    // It is not a foreign identifier
                    // Check if its the picture attribute
                    AbstractEntity masterEntity = dataSet == null ? null : dataSet.GetMasterEntity();
                    // The attribute is the master entity's picture attribute, so the picture
                    // entity must be left-joined to the master.
                    if (masterEntity != null && PictureEntityCommands.GetPictureEntityPictureAttribute(masterEntity) == attr)
                    {
                        if (table != null && createDataSourcesIfNeeded && addEntityOp == null)
                        {
                            AddSource addMasterEntityOp = table.GetAddSourceOperation(masterEntity);
                            AddSource addPictureEntityOp = table.AddSource(entity);
                            // Gives "<picture alias>.<identifier> = <master alias>.<identifier>".
                            // A left join keeps master rows that have no picture.
                            var joinCondition = table.PrefixWithAlias(addPictureEntityOp, entity.GetIdentifier().Name) + " = " + table.PrefixWithAlias(addMasterEntityOp, masterEntity.GetIdentifier().Name);
                            table.AddJoinCondition(addPictureEntityOp, addMasterEntityOp, joinCondition, JoinType.Left);
                        }
                    }
                    else
                    {
                        // The same picture check is made against the entity that the master
                        // extends.
                        AbstractEntity tryGetExtendedMasterEntity = masterEntity == null ? null : masterEntity.TryGetExtendedEntity();
                        if (tryGetExtendedMasterEntity != null && PictureEntityCommands.GetPictureEntityPictureAttribute(tryGetExtendedMasterEntity) == attr)
                        {
                            if (table != null && createDataSourcesIfNeeded && addEntityOp == null)
                            {
                                AddSource addMasterEntityOp = table.GetAddSourceOperation(tryGetExtendedMasterEntity);
                                AddSource addPictureEntityOp = table.AddSource(entity);
                                var joinCondition = table.PrefixWithAlias(addPictureEntityOp, entity.GetIdentifier().Name) + " = " + table.PrefixWithAlias(addMasterEntityOp, tryGetExtendedMasterEntity.GetIdentifier().Name);
                                table.AddJoinCondition(addPictureEntityOp, addMasterEntityOp, joinCondition, JoinType.Left);

                                aggregator.StartStarsAnimation(((IObject)dataSet.Parent).AsAbstractObject);
                                LegacyIntelliWarpModelExtensions.RegisterIntelliwarpOperation(aggregator, LegacyIntelliWarpOperationType.Create, AbstractTableOperationKind<AddSource.Kind>.Instance);
                            }
                        }
                        else
                        {
                            //Check if we already have the entity in our table
                            //If not, we create a new operation Add for this best entity.
                            if (createDataSourcesIfNeeded && table != null && extendedEntity == masterEntity && addEntityOp == null)
                            {
                                // An attribute of an entity extending the master is added together
                                // with its dependencies when missing; false marks it as not the
                                // master.
                                table.AddDataSourceAndDependencies(entity, false);

                                aggregator.StartStarsAnimation(((IObject)dataSet.Parent).AsAbstractObject);
                                LegacyIntelliWarpModelExtensions.RegisterIntelliwarpOperation(aggregator, LegacyIntelliWarpOperationType.Create, AbstractTableOperationKind<AddSource.Kind>.Instance);
                            }

                            // Excel nodes are updated here and in the foreign identifier branch,
                            // but not in either picture branch.
                            UpdateRecordListToExcelNodes(owner, compoundName);
                        }
                    }
                }
            }

            // The value is the attribute's plain name, its anonymous-field-prefixed form, or the
            // referred label's aliased name.
            return compoundName;
        }

        /// <summary>
        /// Updates all Record List to Excel Nodes that use the attribute represented by the compoundName
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="compoundName">The compound name</param>
        private static void UpdateRecordListToExcelNodes(IWidgetOwner owner, string compoundName)
        {
            // Update RecordListExcel Nodes
            foreach (RecordListToExcel element in owner.AsAbstractObject.GetAllChildrenOfType<RecordListToExcel>())
            {
                // Searches every Record List to Excel node under owner for a field with this
                // compound name. SingleOrDefault throws if one node offers two fields with the
                // same name.
                RecordAttributeReference fieldRef = element.GetPossibleFields(true).SingleOrDefault(f => f.CompoundName == compoundName);

                // Skips nodes that already select the same field with the same parent field, so
                // repeated drops do not duplicate columns.
                if (fieldRef != null && !element.AttributeSelection.Any(attr => attr.Attribute == fieldRef.Field && attr.AttributeParent == fieldRef.ParentField))
                {
                    // Built only for its effect on element; the new instance is not kept.
                    new RecordListToExcelAttribute(element, fieldRef.Field, fieldRef.ParentField);
                }
            }
        }

        /// <summary>
        /// Formats the expr to the specific sytem properties values if they are of type Decimal numbers and text
        /// </summary>
        /// <param name="eSpace">The eSpace of the site</param>
        /// <param name="kind">The kind of the attribute</param>
        /// <param name="expr">The format expression</param>
        /// <returns>True if the attribute kind is a handled numeric kind</returns>
        private static bool FormatExprBasedOnSeparatorSiteProperties(ESpace eSpace, TypeKind kind, ref string expr)
        {
            //According with the attribute kind, set the expression with the corresponding function and default value for the currency
            string function = "";
            // These values are the function name and its extra arguments, chosen by the attribute
            // kind below.
            string defaultValue = "";
            switch (kind)
            {
                // Both integer kinds use FormatDecimal with 0 decimal places.
                case TypeKind.LongInteger:
                case TypeKind.Integer:
                    function = "FormatDecimal";
                    defaultValue = "0";
                    break;
                // Currency uses the site's currency symbol and 2 decimals.
                case TypeKind.Currency:
                    function = "FormatCurrency";
                    defaultValue = "Site.Currency, 2";
                    break;
                // Decimal values use FormatDecimal with 2 decimal places.
                case TypeKind.Decimal:
                    function = "FormatDecimal";
                    defaultValue = "2";
                    break;
                // For non-numeric kinds the method returns false and expr is left unchanged.
                default:
                    return false;
            }
            // Both DecimalSeparator and GroupSeparator must exist as Text site properties. If
            // either is missing, expr is unchanged but the method still returns true.
            SiteProperty decimalSeparator = eSpace.SiteProperties.SingleOrDefault(siteProperty => siteProperty.Name == "DecimalSeparator");
            if (decimalSeparator != null && decimalSeparator.Type == BasicTypes.GetTextType(eSpace))
            {
                SiteProperty fieldSeparator = eSpace.SiteProperties.SingleOrDefault(siteProperty => siteProperty.Name == "GroupSeparator");
                if (fieldSeparator != null && fieldSeparator.Type == BasicTypes.GetTextType(eSpace))
                {
                    // For example, Decimal expr "Price" becomes "FormatDecimal(Price, 2,
                    // Site.DecimalSeparator, Site.GroupSeparator)".
                    expr = function + "(" + expr + ", " + defaultValue + ", Site.DecimalSeparator, Site.GroupSeparator)";
                }
            }
            return true;
        }
    }
}
