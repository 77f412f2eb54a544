/*
 * Reads and edits the menu of a theme's menu web block, where the block's static-entity identifier
 * parameters name a menu entity and, optionally, a sub-menu entity that points back to it through
 * a parent-id attribute. TryGetMenuOrProxyWhenThereIsNoMenu classifies the block and may swap
 * reference objects for their concrete counterparts in a loaded referenced eSpace. It returns
 * either a full Menu, with caption attributes, id parameters and the top-menus container, or a
 * proxy that holds only the entities and the raw block. The create methods get or create static
 * records, clone template widgets into the top-menus container or sub-menus placeholder, replace
 * text tokens and set the click destination. FillMenu and the destination getters find entries
 * again by the records their expressions reference; on a proxy, menuBlock and the caption,
 * parameter and container fields are null.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

namespace ServiceStudio.Commands
{
    public sealed partial class Menu
    {
        /// <summary>
        /// Container inside the block whose style holds the Menu_TopMenus token; new top entries
        /// are cloned into it and searched in it. Only the full constructor sets it.
        /// </summary>
        internal Container topMenusContainer;
        /// <summary>
        /// Attribute of the sub-menu entity whose type is the menu entity's identifier; both
        /// constructors set it, and new sub-menu records get their parent reference through it.
        /// </summary>
        internal AbstractEntityAttribute subMenuParentMenuAttribute;
        /// <summary>
        /// Block input parameter typed as the sub-menu identifier; its name replaces
        /// R_ActiveSubMenuId_R in new sub-menu entries. Null when there is no sub-menu entity or on
        /// a proxy.
        /// </summary>
        internal SerializableInputParameter subMenuIdParam;
        internal AbstractEntity subMenuEntity;
        internal AbstractEntityAttribute subMenuCaptionAttribute;
        /// <summary>
        /// Block input parameter typed as the menu identifier; its name replaces
        /// R_ActiveTopMenuId_R in new top entries.
        /// </summary>
        internal SerializableInputParameter menuIdParam;
        internal AbstractEntity menuEntity;
        /// <summary>
        /// Text attribute of the menu entity that receives the caption of each created menu record.
        /// </summary>
        internal AbstractEntityAttribute menuCaptionAttribute;
        /// <summary>
        /// Concrete web block, possibly the producer's copy of a reference block; null on a proxy,
        /// which is how IsFullMenu and the create and get methods detect a proxy.
        /// </summary>
        internal WebBlock menuBlock;
        /// <summary>
        /// Raw block given to the proxy constructor; null on a full Menu. FillMenu prefers it as
        /// the source of the menu instance it adds.
        /// </summary>
        private readonly IWebBlock dummyMenu;

        public AbstractEntity MenuEntity { get { return menuEntity; } }
        public AbstractEntity SubMenuEntity { get { return subMenuEntity; } }
        public WebBlock MenuBlock { get { return menuBlock; } }

        /// <summary>
        /// Proxy constructor: only the entities, the parent attribute and the raw block are kept,
        /// so MenuBlock reads null.
        /// </summary>
        private Menu(AbstractEntity menuItem, AbstractEntity menuSubItem, AbstractEntityAttribute menuSubItemParentMenuItemIdAttribute, IWebBlock menuBlock)
        {
            this.menuEntity = menuItem;
            this.subMenuEntity = menuSubItem;
            this.subMenuParentMenuAttribute = menuSubItemParentMenuItemIdAttribute;
            this.dummyMenu = menuBlock;
        }

        /// <summary>
        /// Full constructor, reached only after every check in the classifier has passed.
        /// </summary>
        private Menu(AbstractEntity menuItem, AbstractEntityAttribute menuItemCaptionAttribute, AbstractEntity menuSubItem, AbstractEntityAttribute menuSubItemParentMenuItemIdAttribute, AbstractEntityAttribute menuSubItemCaptionAttribute,
                     WebBlock menuBlock, SerializableInputParameter menuIdParam, SerializableInputParameter subMenuIdParam, Container topMenusContainer)
        {
            this.menuEntity = menuItem;
            this.menuCaptionAttribute = menuItemCaptionAttribute;
            this.subMenuEntity = menuSubItem;
            this.subMenuParentMenuAttribute = menuSubItemParentMenuItemIdAttribute;
            this.subMenuCaptionAttribute = menuSubItemCaptionAttribute;
            this.menuBlock = menuBlock;
            this.menuIdParam = menuIdParam;
            this.subMenuIdParam = subMenuIdParam;
            this.topMenusContainer = topMenusContainer;
        }

        /// <summary>
        /// Uses the theme's menu block with all validity checks on; returns null only when the
        /// block is missing or its parameters do not fit either menu shape.
        /// </summary>
        public static Menu TryGetMenuOrProxyWhenThereIsNoMenu(ITheme theme)
        {
            return TryGetMenuOrProxyWhenThereIsNoMenu(theme.MenuWebBlock, false);
        }

        /// <summary>
        /// basicCheck set to true skips the IsValid tests on the owner and referenced eSpaces, so a
        /// block can count as full here even while those eSpaces are invalid. The result is true
        /// only when the full constructor ran.
        /// </summary>
        public static bool IsFullMenu(IWebBlock menuBlock)
        {
            var menu = TryGetMenuOrProxyWhenThereIsNoMenu(menuBlock, true);
            return menu != null && menu.MenuBlock != null;
        }

        /// <summary>
        /// Returns null, a proxy or a full Menu. Every failed check after the entities are
        /// classified returns a proxy built from the entities as first found, never null.
        /// </summary>
        private static Menu TryGetMenuOrProxyWhenThereIsNoMenu(IWebBlock menuBlock, bool basicCheck)
        {

            if (menuBlock == null) { return null; }
            // Keeps the owning entity of each parameter typed as an entity identifier, and only
            // static entities; other parameter types are dropped. Two parameters of the same
            // entity give that entity twice.
            var entities = menuBlock.Parameters.Select(param => param.Type).OfType<EntityIdentifierType>().Select(idType => idType.Parent).Where(entity => entity.IsStaticEntity).ToArray();

            AbstractEntity menuItem; AbstractEntity menuSubItem; AbstractEntityAttribute menuSubItemParentMenuItemIdAttribute;
            // Exactly one static entity makes a menu with no sub-menus; any other count falls to
            // the two-entity rules below.
            var staticEntity = entities.FirstIfSingleOrDefault();
            if (staticEntity != null)
            {
                menuItem = staticEntity;
                menuSubItem = null;
                menuSubItemParentMenuItemIdAttribute = null;
            }
            else
            {
                // Zero, or three or more, static entity parameters give null.
                if (entities.Length != 2)
                {
                    return null;
                }
                // Two parameters of the same entity cannot form a menu and sub-menu pair.
                if (entities[0] != entities[1])
                {
                    // Parameter order does not matter. With entities [SubMenu, Menu], where
                    // SubMenu has one attribute typed Menu Identifier, this finds it and Menu
                    // becomes the menu. With [Menu, SubMenu] this lookup fails and the mirrored
                    // one below succeeds.
                    menuSubItemParentMenuItemIdAttribute = entities[0].EntityAttributes.FirstIfSingleOrDefault(attr => attr.Type == entities[1].IdentifierType);
                    if (menuSubItemParentMenuItemIdAttribute != null)
                    {
                        menuItem = entities[1];
                        menuSubItem = entities[0];
                    }
                    else
                    {
                        // Mirrored test; if neither entity has a single attribute typed as the
                        // other's identifier, the pair is not a menu.
                        menuSubItemParentMenuItemIdAttribute = entities[1].EntityAttributes.FirstIfSingleOrDefault(attr => attr.Type == entities[0].IdentifierType);
                        if (menuSubItemParentMenuItemIdAttribute != null)
                        {
                            menuItem = entities[0];
                            menuSubItem = entities[1];
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }

            // Copies taken before any swap to concrete producer objects; every proxy below carries
            // these first-found objects, while a full Menu gets the swapped ones.
            var proxyMenuItem = menuItem;
            var proxyMenuSubItem = menuSubItem;
            var proxyMenuSubItemParentMenuItemIdAttribute = menuSubItemParentMenuItemIdAttribute;
            // Owner of the Text type used for the caption checks; moved to the referenced eSpace
            // only when every object resolves there.
            var espaceWhereBlockIsHealthy = menuBlock.AsAbstractObject.OwnerESpace;

            // The swap is tried only when the block and every entity are references and, outside
            // basicCheck, both eSpaces are valid.
            if (basicCheck || espaceWhereBlockIsHealthy.IsValid)
            {
                var referenceMenuBlock = menuBlock as ReferenceWebBlock;
                if (referenceMenuBlock != null && menuItem is ReferenceEntity && (menuSubItem == null || menuSubItem is ReferenceEntity))
                {
                    // The referenced eSpace is the loaded one whose key equals the reference key
                    // of the block's grandparent; with no match or several matches nothing is
                    // swapped.
                    var referencedESpace = ESpaceInstances.LoadedESpaces.FirstIfSingleOrDefault(e => e.Key == referenceMenuBlock.Parent.Parent.ReferenceKey);

                    if (referencedESpace != null && (basicCheck || referencedESpace.IsValid))
                    {
                        // GlobalCompoundKey finds the object with the same key in the referenced
                        // eSpace; the casts give null when it is missing or of another kind.
                        var concreteMenuBlock = GlobalCompoundKey.Create(menuBlock.AsAbstractObject).TryGetObject(referencedESpace) as WebBlock;
                        if (concreteMenuBlock != null)
                        {
                            var concreteMenuItem = GlobalCompoundKey.Create(menuItem).TryGetObject(referencedESpace) as Entity;
                            if (concreteMenuItem != null)
                            {
                                // The swap is all or nothing: block and menu entity, plus the
                                // sub-menu entity and its parent attribute when present, must all
                                // resolve, or the original objects stay.
                                if (menuSubItem == null)
                                {
                                    espaceWhereBlockIsHealthy = referencedESpace;
                                    menuBlock = concreteMenuBlock;
                                    menuItem = concreteMenuItem;
                                }
                                else
                                {
                                    var concreteMenuSubItem = GlobalCompoundKey.Create(menuSubItem).TryGetObject(referencedESpace) as Entity;
                                    if (concreteMenuSubItem != null)
                                    {
                                        var concreteMenuSubItemParentMenuItemIdAttribute = GlobalCompoundKey.Create(menuSubItemParentMenuItemIdAttribute).TryGetObject(referencedESpace) as EntityAttribute;
                                        if (concreteMenuSubItemParentMenuItemIdAttribute != null)
                                        {
                                            espaceWhereBlockIsHealthy = referencedESpace;
                                            menuBlock = concreteMenuBlock;
                                            menuItem = concreteMenuItem;
                                            menuSubItem = concreteMenuSubItem;
                                            menuSubItemParentMenuItemIdAttribute = concreteMenuSubItemParentMenuItemIdAttribute;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A block that is not a WebBlock cannot be edited, so only a proxy is returned.
            var fullMenuBlock = menuBlock as WebBlock;
            if (fullMenuBlock == null)
            {
                return new Menu(proxyMenuItem, proxyMenuSubItem, proxyMenuSubItemParentMenuItemIdAttribute, menuBlock);
            }

            // Captions and records need concrete entities; reference entities that were not
            // swapped lead to a proxy.
            if (!(menuItem is Entity) || (menuSubItem != null && !(menuSubItem is Entity)))
            {
                return new Menu(proxyMenuItem, proxyMenuSubItem, proxyMenuSubItemParentMenuItemIdAttribute, menuBlock);
            }

            var menuItemCaptionAttribute = menuItem.GetLabelOrFirstSmallTextAttribute();


            // The caption must be the label or first small text attribute and of the Text type
            // from the eSpace chosen above, not just any attribute.
            if (menuItemCaptionAttribute == null || menuItemCaptionAttribute.Type != BasicTypes.GetTextType(espaceWhereBlockIsHealthy))
            {
                return new Menu(proxyMenuItem, proxyMenuSubItem, proxyMenuSubItemParentMenuItemIdAttribute, menuBlock);
            }

            AbstractEntityAttribute menuSubItemCaptionAttribute = (menuSubItem == null) ? null : menuSubItem.GetLabelOrFirstSmallTextAttribute();
            // The sub-menu caption is checked only when a sub-menu entity exists, with the same
            // Text rule.
            if (menuSubItem != null) {
                if (menuSubItemCaptionAttribute == null || menuSubItemCaptionAttribute.Type != BasicTypes.GetTextType(espaceWhereBlockIsHealthy)) {
                    return new Menu(proxyMenuItem, proxyMenuSubItem, proxyMenuSubItemParentMenuItemIdAttribute, menuBlock);
                }
            }

            // Searches all descendants; none, or more than one, container with the Menu_TopMenus
            // token gives a proxy.
            var topMenusContainer = fullMenuBlock.GetAllChildrenOfType<Container>().FirstIfSingleOrDefault(container => IsTopMenuContainer(container));

            if (topMenusContainer == null)
            {
                return new Menu(proxyMenuItem, proxyMenuSubItem, proxyMenuSubItemParentMenuItemIdAttribute, menuBlock);
            }

            // parentContentNode is computed only when the parent is not a Container.
            var parentContainer = topMenusContainer.Parent as Container;
            var parentContentNode = parentContainer == null ? topMenusContainer.Parent as AbstractContentNode : null;

            // Accepted parents: a Container with no style or with a style containing "Menu"
            // anywhere (for example "Menu_Wrapper"), or a content node. A container parent styled
            // "Header" gives a proxy, because parentContentNode is then null.
            if (parentContainer == null || (parentContainer.Style != null && !parentContainer.Style.Contains("Menu")))
            {
                if (parentContentNode == null)
                {
                    return new Menu(proxyMenuItem, proxyMenuSubItem, proxyMenuSubItemParentMenuItemIdAttribute, menuBlock);
                }
            }

            // Single throws when the block has no input parameter of the menu identifier type, or
            // several of them.
            var menuIdParam = fullMenuBlock.InputParameters.Single(param => param.Type == menuItem.IdentifierType);
            var subMenuIdParam = (menuSubItem == null) ? null : fullMenuBlock.InputParameters.Single(param => param.Type == menuSubItem.IdentifierType);

            return new Menu(menuItem, menuItemCaptionAttribute, menuSubItem, menuSubItemParentMenuItemIdAttribute, menuSubItemCaptionAttribute, 
                            fullMenuBlock, menuIdParam, subMenuIdParam, topMenusContainer);
        }

        /// <summary>
        /// The style is split on single spaces and a whole token must match: "Header Menu_TopMenus"
        /// matches, "Menu_TopMenusBar" does not.
        /// </summary>
        public static bool IsTopMenuContainer(Container container)
        {
            return container.Style.IsNotEmpty() && container.Style.Split(' ').Contains("Menu_TopMenus");
        }

        /// The WebBlock (Content_DropDownMenu if new or Content_If if old)
        /// The StaticRecord (Menu) that is the parameter for the submenus placeholder widget
        public StaticRecord TryGetMenuEntry(PlaceholderArgument subMenusPlaceholderWidget)
        {
            // Needs a full Menu and the placeholder named MenuSubItems. The menu record is read
            // from the single non-null argument of the instance that owns the placeholder; the
            // first static record its expression uses is returned.
            menuBlock.MustBeSet();
            subMenusPlaceholderWidget.Name.MustBeEqualTo("MenuSubItems");
            var localMenuEntity = (Entity)menuEntity;
            
            // A placeholder outside a web block instance, or an instance with no arguments, has no
            // menu record.
            var webBlockInstance = subMenusPlaceholderWidget.GetParent() as WebBlockInstance;
            if (webBlockInstance == null || webBlockInstance.Arguments.IsEmpty()) { return null; }

            // SingleOrDefault throws when more than one argument is non-null.
            var parameter = webBlockInstance.Arguments.Where(a => a != null).SingleOrDefault();

            foreach (var used in (parameter == null ? null : parameter.Value).GetUsedVariablesScopeEntries())
            {
                var menuRecord = used.OwnerObject as StaticRecord;
                if (menuRecord != null) { 
                    return menuRecord;
                }
            }
            return null;
        }

        public void CreateNewMenuItem(IBaseAggregatorPresenter aggregator, string menuName, string menuCaption, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl menuDestination)
        {
            // Needs a full Menu, and the destination must be referenceable from the block's eSpace
            // before anything is changed.
            menuBlock.MustBeSet();
            ModelExtensions.TryCreateReference(menuBlock.OwnerESpace, null, menuDestination, true).MustBeTrue();

            var localMenuEntity = (Entity)menuEntity;
            localMenuEntity.StaticRecords.IsEmpty();

            // Only record creation sets this flag here; a new top entry widget is always cloned,
            // since no lookup for an existing one is done first.
            var somethingChanged = false;

            /* Menu (aka menu) */
            var menuRecord = GetOrCreateMenuRecord(aggregator, menuName, menuCaption, localMenuEntity, ref somethingChanged);

            /* Menu entry, action or widget (aka menuEntry) */
            CreateTopMenuEntryWidget(aggregator, menuRecord, menuName, menuDestination);

            /* Content_DropDownMenu webblock instance (aka webBlockInstance) that points to the menu entry, action or widget */
            var webBlockInstance = menuDestination.AsAbstractObject.GetAllChildrenOfType<WebBlockInstance>().FirstIfSingleOrDefault(
                delegate(WebBlockInstance webBlockInstance)
                {
                    // Instances whose source block is unresolved are skipped.
                    if (webBlockInstance.SourceWebBlock == null)
                    {
                        return false;
                    }
                    // Matches an instance whose source block has exactly one menu-id parameter. If
                    // several instances match, none is chosen and the destination is left
                    // untouched.
                    return (webBlockInstance.SourceWebBlock.Parameters.FirstIfSingleOrDefault(param => param.Type == localMenuEntity.IdentifierType) != null);
                }
            );

            if (webBlockInstance != null)
            {
                {   // Set Menu parameter
                    // Single throws when the chosen instance has no matching argument or several.
                    var parameter = webBlockInstance.Arguments.Single(arg => arg.Parameter != null && arg.Parameter.Type == localMenuEntity.IdentifierType);
                    // Written even when the argument already has a value, unlike FillMenu, which
                    // keeps existing values.
                    parameter.SetValue(menuRecord.GetNameUsedInReference(menuRecord));
                }

                // An argument set to a sub-menu before is cleared, so the page highlights only the
                // top entry.
                if (subMenuEntity != null)
                {   // Clear the MenuSubItem parameter if it's there
                    // parameter is null when the instance has no sub-menu argument, or has more
                    // than one. Nothing is cleared then.
                    var parameter = webBlockInstance.Arguments.FirstIfSingleOrDefault(arg => arg.Parameter != null && arg.Parameter.Type == subMenuEntity.IdentifierType);
                    if (parameter != null) { parameter.SetValue((string)null); }
                }

                // The destination is animated and registered only when a matching instance was
                // found and edited.
                aggregator.StartStarsAnimation(menuDestination.AsAbstractObject);
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, menuDestination.AsAbstractObject.AbstractObjectKind);
            }

            // A new record changes the menu entity, and the new entry changed the block, so the
            // web block kind is registered.
            if (somethingChanged){ 
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Model.Nodes.WebBlock.Kind.Instance);
            }
        }

        public void CreateNewMenuSubItem(IBaseAggregatorPresenter aggregator, string subMenuName, string subMenuCaption, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl subMenuDestination, PlaceholderArgument subMenusPlaceholder, StaticRecord menuRecord)
        {
            // Needs a full Menu with a sub-menu entity. The caller supplies both the MenuSubItems
            // placeholder and its menu record, as from TryGetMenuEntry.
            menuBlock.MustBeSet();
            subMenuEntity.MustBeSet();
            ModelExtensions.TryCreateReference(menuBlock.OwnerESpace, null, subMenuDestination, true).MustBeTrue();

            var somethingChanged = false;

            /* SubMenu (aka submenu) */
            var localSubMenuEntity = (Entity)subMenuEntity;
            // The new sub-menu record's parent attribute is set to menuRecord.
            var subMenuRecord = GetOrCreateSubMenuRecord(aggregator, subMenuName, subMenuCaption, localSubMenuEntity, menuRecord, ref somethingChanged);


            // Read before any entry is created: true only when the placeholder had no widgets. The
            // next call asserts that an existing entry never sits in an empty placeholder.
            var firstSubMenuEntryWidget = subMenusPlaceholder.ChildWidgets.IsEmpty();
            /* Menu item or widget (aka subMenuEntry) */
            GetOrCreateSubMenuEntryWidget(aggregator, subMenusPlaceholder, subMenuRecord, subMenuName, subMenuDestination, firstSubMenuEntryWidget, ref somethingChanged);

            /* Content_DropDownMenu webblock instance (aka webBlockInstance) that points to the menu entry, action or widget */
            var webBlockInstance = subMenuDestination.AsAbstractObject.GetAllChildrenOfType<WebBlockInstance>().FirstIfSingleOrDefault(
                delegate(WebBlockInstance webBlockInstance)
                {
                    if (webBlockInstance.SourceWebBlock != null)
                    {
                        // The instance's source block must have exactly one parameter of each
                        // identifier type, menu and sub-menu.
                        return (webBlockInstance.SourceWebBlock.Parameters.FirstIfSingleOrDefault(param => param.Type == menuEntity.IdentifierType) != null && webBlockInstance.SourceWebBlock.Parameters.FirstIfSingleOrDefault(param => param.Type == localSubMenuEntity.IdentifierType) != null);
                    }

                    return false;
                }
            );

            if (webBlockInstance != null)
            {   // Set(ing) the Menu and SubMenu parameter(s)
                // Both arguments are overwritten; Single throws if either is missing or repeated.
                webBlockInstance.Arguments.Single(arg => arg.Parameter != null && arg.Parameter.Type == menuEntity.IdentifierType).SetValue(menuRecord.GetNameUsedInReference(menuRecord));
                webBlockInstance.Arguments.Single(arg => arg.Parameter != null && arg.Parameter.Type == localSubMenuEntity.IdentifierType).SetValue(subMenuRecord.GetNameUsedInReference(subMenuRecord));

                aggregator.StartStarsAnimation(subMenuDestination.AsAbstractObject);
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, subMenuDestination.AsAbstractObject.AbstractObjectKind);
            }

            // Set when the record or the link entry was created.
            if (somethingChanged){ 
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Model.Nodes.WebBlock.Kind.Instance);
            }
        }

        public void CreateIntelliWarpMenuItem(IBaseAggregatorPresenter aggregator, string menuName, string menuCaption, ServiceStudio.Model.Nodes.WebScreen menuDestination)
        {
            // A proxy has no block, so the work runs with the caller's aggregator. Otherwise the
            // aggregator that owns the block's eSpace does the edit.
            var menuAggregator = menuBlock == null ? aggregator : Runtime.Instance.GetAggregator(menuBlock.OwnerESpace);
            if (menuAggregator != aggregator)
            {
                // When the block lives in another eSpace, the edit runs as a "Create Menu Entry"
                // command in that eSpace's presenter context. The caller's aggregator goes in as
                // the consumer, so reference changes in the caller's eSpace are animated there.
                Command.Execute(menuAggregator.GetPresenterContext(), "Create Menu Entry", () => InnerCreateIntelliWarpMenuItem(menuAggregator, aggregator, menuName, menuCaption, menuDestination));
            }
            else
            {
                // Same eSpace: no consumer aggregator, so the cross-eSpace animations below are
                // skipped.
                InnerCreateIntelliWarpMenuItem(aggregator, null, menuName, menuCaption, menuDestination);
            }
        }

        private void InnerCreateIntelliWarpMenuItem(IBaseAggregatorPresenter aggregator, IBaseAggregatorPresenter consumerAggregator, string menuName, string menuCaption, ServiceStudio.Model.Nodes.WebScreen menuDestination)
        {
            // With no block, nothing can be generated. The method makes sure a Menus entity
            // diagram shows the menu entity and carries a reminder comment, then stops.
            if (menuBlock == null)
            {
                /* The Menus Entity doesn't exist in the ESpace, let's add it to the Entity Diagram */
                var entityDiagram = menuEntity.OwnerESpace.EntityDiagrams.FirstOrDefault(diagram => diagram.Name == "Menus") ??
                                    new EntityDiagram(menuEntity.OwnerESpace, "Menus");
                // Runs whether the diagram was found or newly created.
                aggregator.StartStarsAnimation(entityDiagram);
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, AbstractFlowKind<EntityDiagram.Kind>.Instance);

                /* Let's add the Menus Entity to the diagram */
                var menusEntityNode = entityDiagram.GetDirectChildrenOfType<DiagramEntity>().FirstOrDefault(delegate(DiagramEntity node)
                    {
                        return node.Entity == this.menuEntity;
                    }
                );

                // A node is added and arranged only when the diagram does not already show this
                // entity.
                if(menusEntityNode == null)
                {
                    menusEntityNode = new DiagramEntity(entityDiagram, menuEntity);
                    FlowArrange.ArrangeNodesInFlow(entityDiagram, menusEntityNode.ToEnumerable());
                }

                /* Let's add a comment to tell what we are supposed to do now */
                var message = "TODO: Create Menu Entry for " + menuName;
                // Matching on the exact text stops repeated calls for the same menu name from
                // stacking duplicate reminders; a different name adds another comment.
                if(!entityDiagram.GetDirectChildrenOfType<Nodes.Comment>().Any(delegate(Nodes.Comment comment) { return comment.Text == message; }))
                {
                    var comment = new Nodes.Comment(entityDiagram)
                    {
                        X = menusEntityNode.X,
                        Y = menusEntityNode.Y,
                        Text = message,
                        IsReminder = true
                    };

                    // Placed on the node first, then linked and moved around it by the arrange
                    // call.
                    comment.LinkTo(menusEntityNode);
                    FlowArrange.ArrangeNodesInFlowAroundSource(menusEntityNode, comment.ToEnumerable());
                }
                return;

            }

            var somethingChanged = false;

            /* Menu */
            var localMenuEntity = (Entity)menuEntity;
            localMenuEntity.StaticRecords.IsEmpty();
            // Existing record with this name is reused; a new one sets somethingChanged.
            var menuRecord = GetOrCreateMenuRecord(aggregator, menuName, menuCaption, localMenuEntity, ref somethingChanged);

            /* We need to make sure the menus are available in the destination screen ESpace */
            if (menuDestination.OwnerESpace != this.menuBlock.OwnerESpace)
            {
                var menuEntityReference = (ReferenceEntity) localMenuEntity.TryRefreshReferenceInConsumer(menuDestination.OwnerESpace).AndCheckNotNull();

                if(consumerAggregator != null)
                {
                    consumerAggregator.StartStarsAnimation(menuEntityReference);
                    consumerAggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, ReferenceEntity.Kind.Instance);
                }
                menuDestination.Public = true;
            }

            /* Menu Entry */
            if(TryGetTopMenuEntryWidget(menuRecord) == null)
            {
                CreateTopMenuEntryWidget(aggregator, menuRecord, menuName, menuDestination);
                somethingChanged = true;
            }

            /* We need to make sure the menus are available in the destination screen ESpace */
            if (menuDestination.OwnerESpace != this.menuBlock.OwnerESpace)
            {
                // The block reference is refreshed after the entry is created; a null result only
                // skips the animation.
                var menuBlockReference = (ReferenceWebBlock) this.menuBlock.TryRefreshReferenceInConsumer(menuDestination.OwnerESpace);

                if (menuBlockReference != null && consumerAggregator != null)
                {
                    consumerAggregator.StartStarsAnimation(menuBlockReference);
                    consumerAggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, ReferenceWebBlock.Kind.Instance);
                }
            }

            // Covers a new record or a new entry widget.
            if (somethingChanged)
            {
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Model.Nodes.WebBlock.Kind.Instance);
            }
        }

        public void FillMenu(WebScreen webScreen, string menuName, string subMenuName)
        {
            // Only the first web block instance among the screen's direct child widgets is
            // consulted, because FirstOrDefault follows the Select without a filter. Its single
            // placeholder named Menu, in any case, is used; SingleOrDefault throws if it has
            // several.
            var menuPlaceholder = webScreen.GetChildWidgets().OfType<WebBlockInstance>().Select(webBlockInstance => webBlockInstance.PlaceholderArguments.SingleOrDefault(placeholderArg => placeholderArg.Placeholder != null && placeholderArg.Placeholder.AsAbstractObject.Name.EqualsIgnoreCase("Menu"))).FirstOrDefault();
            // The instance is added only into an empty placeholder, so filling a screen twice does
            // not add a second menu.
            if (menuPlaceholder != null && menuPlaceholder.ChildWidgets.IsEmpty())
            {   // Add the menu dummy widget (so that the users see the submenus placeholder widget that they can interact with it)
                var menuInstance = new WebBlockInstance(menuPlaceholder, null);
                // Source choice: the proxy's raw block when it is a server block, else the menu
                // block itself when it is in the placeholder's eSpace, else the same block looked
                // up by key in the placeholder's eSpace.
                var sourceWebBlock = dummyMenu as IServerWebBlock
                                        ?? (menuBlock.OwnerESpace != menuPlaceholder.OwnerESpace 
                                            ? (IServerWebBlock) GlobalCompoundKey.Create(menuBlock).GetObject(menuPlaceholder.OwnerESpace) 
                                            : menuBlock);
                menuInstance.SourceWebBlock = sourceWebBlock;
            }

            // Search for a Menu static record with the specified name
            var menuRecord = menuEntity.GetStaticRecords().SingleOrDefault(rec => rec.Name == menuName) ;

            // .. and a submenu static record with the specified name
            var subMenuRecord = (subMenuEntity == null || subMenuName.IsEmpty()) ? null : subMenuEntity.GetStaticRecords().SingleOrDefault(rec => rec.Name == subMenuName);

            // Use the Menus entity and SubMenus entity in the other ESpace if necessary (code may run in a producer ESpace from a menu declared in a consumer ESpace
            var menuIdentifierType = (menuPlaceholder == null || menuEntity.OwnerESpace == menuPlaceholder.OwnerESpace) ? menuEntity.IdentifierType : ((AbstractEntity) GlobalCompoundKey.Create(menuEntity).GetObject(menuPlaceholder.OwnerESpace)).IdentifierType;


            // Searches every descendant of the screen; nothing is set unless exactly one instance
            // has a source block with a single menu-id parameter.
            var webBlockInstance = webScreen.GetAllChildrenOfType<WebBlockInstance>().FirstIfSingleOrDefault(
                delegate(WebBlockInstance webBlockInstance)
                {
                    if (webBlockInstance.SourceWebBlock == null)
                    {
                        return false;
                    }
                    return (webBlockInstance.SourceWebBlock.Parameters.FirstIfSingleOrDefault(param => param.Type == menuIdentifierType) != null);
                }
            );

            if (webBlockInstance != null)
            {
                {   // Set the Menu parameter
                    // Single throws when the chosen instance has no argument of that type or
                    // several.
                    var parameter = webBlockInstance.Arguments.Single(arg => arg.Parameter != null && arg.Parameter.Type == menuIdentifierType);
                    if (parameter.Value == null)
                    {   // Don't set the value if it already has something
                        if (menuRecord != null)
                        {   // We have the menu specified, use it
                            parameter.SetValue(menuRecord.GetNameUsedInReference(menuRecord));
                        }
                        else
                        {
                            // No record with that name: the expression is built from text. Entity
                            // Menu and name "Home" give Entities.Menu.Home.
                            parameter.SetValue("Entities." + menuEntity.Name + "." + menuName); 
                        }
                    }
                }

                // Skipped when the menu has no sub-menu entity or no sub-menu name was given.
                if (subMenuEntity != null && !subMenuName.IsEmpty()){ 
                    // Use the Menus entity and SubMenus entity in the other ESpace if necessary (code may run in a producer ESpace from a menu declared in a consumer ESpace
                    var subMenuIdentifierType = (menuPlaceholder == null || subMenuEntity.OwnerESpace == menuPlaceholder.OwnerESpace) ? subMenuEntity.IdentifierType : ((AbstractEntity) GlobalCompoundKey.Create(subMenuEntity).GetObject(menuPlaceholder.OwnerESpace)).IdentifierType;
                    // parameter is null when there is no matching sub-menu argument, or more than
                    // one. Nothing is set then.
                    var parameter = webBlockInstance.Arguments.FirstIfSingleOrDefault(arg => arg.Parameter != null && arg.Parameter.Type == subMenuIdentifierType);   // Set the SubMenu parameter
                    // Values already set are kept, as for the menu argument.
                    if (parameter != null && parameter.Value == null)
                    {   // Don't set the value if it already has something
                        if (subMenuRecord != null)
                        {   // We have the submenu specified, use it
                            parameter.SetValue(subMenuRecord.GetNameUsedInReference(subMenuRecord));
                        }
                        else
                        {
                            // For entity SubMenu and name "Reports" this writes
                            // Entities.SubMenu.Reports.
                            parameter.SetValue("Entities." + subMenuEntity.Name + "." + subMenuName);
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Finds the record by exact name, creating it when missing. The flag is only ever set to
        /// true, so across calls it records whether any creation happened. SingleOrDefault throws
        /// on duplicate record names.
        /// </summary>
        private StaticRecord GetOrCreateMenuRecord(IBaseAggregatorPresenter aggregator, string menuName, string menuCaption, Entity menuEntity, ref bool somethingChanged)
        {
            var menuRecord = menuEntity.StaticRecords.SingleOrDefault(rec => rec.Name == menuName);
            if (menuRecord == null)
            {
                somethingChanged = true;

                // The creation runs inside UndoManager.IgnoreHealedObjectsIn with the given
                // aggregator.
                UndoManager.IgnoreHealedObjectsIn(aggregator, delegate {
                    menuRecord = new StaticRecord(menuEntity, menuName);
                    aggregator.StartStarsAnimation(menuRecord);
                    aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Model.Entity.Kind.Instance);

                    // BUG #4238 The default static record attributes must come after creating the record (to avoid having them in transaction undo operation when the entire creation is undone)
                    menuRecord.FillLabelOrderAndIsActive();
                    // The caption is stored as a quoted text literal: caption Home becomes "Home"
                    // with the quotes. The field menuCaptionAttribute is used, so the entity
                    // passed in must own that attribute, or Single throws.
                    menuRecord.AttributeValues.Single(av => av.Attribute == menuCaptionAttribute).SetValue("\"" + menuCaption + "\"");
                });
            }

            return menuRecord;
        }

        /// <summary>
        /// Same get-or-create rules as for menu records; a new sub-menu record is tied to
        /// menuRecord through the parent attribute.
        /// </summary>
        private StaticRecord GetOrCreateSubMenuRecord(IBaseAggregatorPresenter aggregator, string subMenuName, string subMenuCaption, Entity subMenuEntity, StaticRecord menuRecord, ref bool somethingChanged)
        {
            var subMenuRecord = subMenuEntity.StaticRecords.SingleOrDefault(rec => rec.Name == subMenuName);
            if (subMenuRecord == null)
            {
                somethingChanged = true;

                UndoManager.IgnoreHealedObjectsIn(aggregator, delegate {
                    subMenuRecord = new StaticRecord(subMenuEntity, subMenuName);
                    aggregator.StartStarsAnimation(subMenuRecord);
                    aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Model.Entity.Kind.Instance);

                    // BUG #4238 The default static record attributes must come after creating the record (to avoid having them in transaction undo operation when the entire creation is undone)
                    subMenuRecord.FillLabelOrderAndIsActive();
                    // The parent reference is named as seen from the new sub-menu record.
                    subMenuRecord.AttributeValues.Single(av => av.Attribute == subMenuParentMenuAttribute).SetValue(menuRecord.GetNameUsedInReference(subMenuRecord));
                    subMenuRecord.AttributeValues.Single(av => av.Attribute == subMenuCaptionAttribute).SetValue("\"" + subMenuCaption + "\"");
                });
            }

            return subMenuRecord;
        }

        /// <summary>
        /// Layouts are tried in order: drop-down instance, then container with a class expression,
        /// then If widget; the first hit wins.
        /// </summary>
        private AbstractWebWidget TryGetTopMenuEntryWidget(StaticRecord menuRecord)
        {
            AbstractWebWidget menuEntryWidget = TryGetTopMenuEntryWidget_DropDownMenu(menuRecord); // New UX
            if (menuEntryWidget == null)
            {
                menuEntryWidget = TryGetTopMenuEntryWidget_New(menuRecord); // Old UX
                
                if (menuEntryWidget == null){
                    menuEntryWidget = TryGetTopMenuEntryWidget_Old(menuRecord); // Even older UX    
                }
                
            }

            return menuEntryWidget;
        }

        /// <summary>
        /// Needs a full Menu. With no drop-down block or argument offered by the provider, this
        /// layout cannot exist and null is returned.
        /// </summary>
        private WebBlockInstance TryGetTopMenuEntryWidget_DropDownMenu(StaticRecord menuRecord) {
            IInputParameter argument = null;
            var dropDownMenu = topMenusContainer.GetIntelliWarpProvider().TryGetDropDownMenu(out argument);

            if (dropDownMenu == null || argument == null) {
                return null;
            }

            // Only direct children of the top-menus container whose source block has the drop-down
            // block's name are candidates.
            var menuEntryWidget = topMenusContainer.ChildWidgets.OfType<WebBlockInstance>()
                    .Where(menu => menu.SourceWebBlock != null && menu.SourceWebBlock.Object != null && menu.SourceWebBlock.Object.Name == dropDownMenu.Name)
                    .FirstIfSingleOrDefault(
                        delegate(WebBlockInstance menu)
                        {
                            // An instance qualifies when exactly one scope entry in its non-null
                            // arguments is this record. Exactly one instance must qualify, or null
                            // is returned.
                            var scopeEntry = menu.Arguments.Where(arg => arg != null && arg.Value != null).SelectMany(arg => arg.Value.GetUsedVariablesScopeEntries()).FirstIfSingleOrDefault(
                                delegate(ScopeEntry scopeEntry)
                                {
                                    return scopeEntry.OwnerObject == menuRecord;
                                }
                                );

                            return scopeEntry != null;
                        }
                    );

            return menuEntryWidget;
        }

        /// <summary>
        /// Direct Container children whose "class" extended property expression uses the record
        /// exactly once; a record used by two containers finds nothing.
        /// </summary>
        private AbstractWebWidget TryGetTopMenuEntryWidget_New(StaticRecord menuRecord)
        {
            var menuEntryWidget = topMenusContainer.ChildWidgets.OfType<Container>().FirstIfSingleOrDefault(
                delegate(Container container)
                {
                    var scopeEntry = container.ExtendedProperties.Where(extendedProp => extendedProp.AttributeName.EqualsIgnoreCase("class")).SelectMany(extendedProp => extendedProp.Value.GetUsedVariablesScopeEntries()).FirstIfSingleOrDefault(
                        delegate(ScopeEntry scopeEntry)
                        {
                            return scopeEntry.OwnerObject == menuRecord;
                        }
                    );

                    return scopeEntry != null;
                }
            );

            return menuEntryWidget;
        }

        /// <summary>
        /// Direct If widgets holding a Menu_HighlightActive instance whose SetActive argument uses
        /// the record.
        /// </summary>
        private AbstractWebWidget TryGetTopMenuEntryWidget_Old(StaticRecord menuRecord)
        {
            var menuEntryWidget = topMenusContainer.ChildWidgets.OfType<WebWidgets.If>().FirstIfSingleOrDefault(
                delegate(WebWidgets.If ifWidget)
                {
                    // Walks all descendants of each If, takes each matching instance's single
                    // SetActive argument and collects the scope entries of its value.
                    var scopeEntry = ifWidget.GetAllChildrenOfType<AbstractWebBlockInstance>().Where(webBlockInstance => webBlockInstance.SourceWebBlock != null && webBlockInstance.SourceWebBlock.AsAbstractObject.Name == "Menu_HighlightActive").Select(webBlockInstance => webBlockInstance.Arguments.FirstIfSingleOrDefault(arg => arg.Parameter != null && arg.Parameter.Name == "SetActive")).Where(arg => arg != null).SelectMany(arg => arg.Value.GetUsedVariablesScopeEntries()).FirstIfSingleOrDefault(
                        delegate(ScopeEntry scopeEntry)
                        {
                            return scopeEntry.OwnerObject == menuRecord;
                        }
                    );

                    return scopeEntry != null;
                }
            );

            return menuEntryWidget;
        }

        /// <summary>
        /// Picks a template: MenuEntry, a container with a class property, when the provider offers
        /// no drop-down block, else MenuEntryDropDown, an instance of that block. The root widget
        /// is cloned into the top-menus container and its tokens replaced, and its single click
        /// event is pointed at the destination. Needs a full Menu.
        /// </summary>
        private void CreateTopMenuEntryWidget(IBaseAggregatorPresenter aggregator, StaticRecord menuRecord, string menuName, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl menuDestination)
        {
            var ux = topMenusContainer.GetIntelliWarpProvider();
            LegacyIntelliWarpContentSnippets template;
            string templateFile;

            IInputParameter argument = null;
            // The drop-down block and its argument decide the template; if either is null, the
            // plain container template is used.
            var dropDownMenu = ux.GetDropDownMenu(out argument);

            AbstractSubmitWidgetOnClickEvent onClick;
            AbstractObject menuEntryWidget;
            if (dropDownMenu == null || argument == null) {
                template = LegacyIntelliWarpContentSnippets.MenuEntry;
                templateFile = template.ToString();
                var menuEntryContainer = ux.GetTemplateBlock(template).Widgets.FirstIfSingleOrDefault() as Container;
                if (menuEntryContainer == null)
                {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                    LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The template must have a container widget as its single root widget");
                }
                if (menuEntryContainer.ExtendedProperties.FirstIfSingleOrDefault(extendedProp => extendedProp.AttributeName.EqualsIgnoreCase("class")) == null)
                {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                    LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The template must have a container widget with the class extended property set");
                }
                // Generate a webscreen and turn it into whatever was chosen in the left pane
                // - Insert the menu entry at the right place and match its clicker with the right destination
                var menuContainer = aggregator.CloneFromTemplateAndFixWidths(menuEntryContainer, topMenusContainer);
                // Any single click event inside the cloned container is used.
                onClick = menuContainer.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().FirstIfSingleOrDefault();
                menuEntryWidget = menuContainer;
            } else {
                template = LegacyIntelliWarpContentSnippets.MenuEntryDropDown;
                templateFile = template.ToString();
                var menuEntryContainer = ux.GetTemplateBlock(template).Widgets.FirstIfSingleOrDefault() as WebBlockInstance;
                if (menuEntryContainer == null)
                {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                    LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The template must have a webblock instance widget as its single root widget");
                }
                if (menuEntryContainer.SourceWebBlock.AsAbstractObject.Name != dropDownMenu.Name)
                {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                    LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The template must have a webblock instance widget with a DropDownMenu source block");
                }
                // Generate a webscreen and turn it into whatever was chosen in the left pane
                // - Insert the menu entry at the right place and match its clicker with the right destination
                var menuContainer = aggregator.CloneFromTemplateAndFixWidths(menuEntryContainer, topMenusContainer);
                // The clone is set to the pop-up menu design mode.
                menuContainer.DesignMode = BridaNia.Model.Implementation.Enumerations.DesignMode.Popupmenu;
                // The click is looked up only inside the MenuItem placeholder of the cloned
                // instance; buttons elsewhere in it are ignored. SingleOrDefault throws if two
                // placeholders share that name.
                onClick = menuContainer.PlaceholderArguments.Where(p => p.Name == "MenuItem").SingleOrDefault().GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().FirstIfSingleOrDefault();
                menuEntryWidget = menuContainer;
            }

            // After replacement the clone's expressions name this menu's entity, caption
            // attribute, active-id parameter and record, which the TryGetTopMenuEntryWidget
            // lookups search for.
            aggregator.ReplaceText(menuEntryWidget, "R_MenuEntityName_R", menuEntity.Name);
            aggregator.ReplaceText(menuEntryWidget, "R_MenuEntityCaptionAttr_R", menuCaptionAttribute.Name);
            aggregator.ReplaceText(menuEntryWidget, "R_ActiveTopMenuId_R", menuIdParam.Name);
            aggregator.ReplaceText(menuEntryWidget, "R_MenuName_R", menuName);


            if (onClick == null)
            {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The template must have a single button or link");
            }
            // Runs after the tokens are replaced, on the click event found before replacement.
            SetDestination(onClick, menuDestination);

            aggregator.StartStarsAnimation(menuEntryWidget);
            // The block is animated too, since it is the object that changed.
            aggregator.StartStarsAnimation(menuBlock);
        }

        /// <summary>
        /// Only the drop-down layout has a MenuSubItems placeholder; for the container and If
        /// layouts this gives null.
        /// </summary>
        private PlaceholderArgument TryGetSubMenusPlaceholderWidget(StaticRecord menuRecord)
        {
            var dropDownMenuWebBlockInstance = TryGetTopMenuEntryWidget_DropDownMenu(menuRecord);

            if (dropDownMenuWebBlockInstance != null) {
                // None, or several, placeholders named MenuSubItems give null.
                return dropDownMenuWebBlockInstance.PlaceholderArguments.Where(p => p.Name == "MenuSubItems").FirstIfSingleOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Direct Link children of the placeholder whose "class" property expression uses the
        /// record exactly once; two matching links give null.
        /// </summary>
        private AbstractWebWidget TryGetSubMenuEntryWidget(PlaceholderArgument subMenusPlaceholder, StaticRecord subMenuRecord)
        {
            var subMenuEntryWidget = subMenusPlaceholder.ChildWidgets.OfType<Link>().FirstIfSingleOrDefault(
                delegate(Link linkWidget)
                {
                    var scopeEntry = linkWidget.ExtendedProperties.Where(extendedProp => extendedProp.AttributeName.EqualsIgnoreCase("class")).SelectMany(extendedProp => extendedProp.Value.GetUsedVariablesScopeEntries()).FirstIfSingleOrDefault(delegate(ScopeEntry scopeEntry)
                    {
                        return scopeEntry.OwnerObject == subMenuRecord;
                    }
                );

                return scopeEntry != null;
                }
            );

            return subMenuEntryWidget;
        }

        /// <summary>
        /// Creates the link only when no entry for the record is found. An existing entry means the
        /// placeholder was not empty, so isFirst must then be false.
        /// </summary>
        private void GetOrCreateSubMenuEntryWidget(IBaseAggregatorPresenter aggregator, PlaceholderArgument subMenusPlaceholder, StaticRecord subMenuRecord, string subMenuName, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl subMenuDestination, bool isFirst, ref bool somethingChanged)
        {
            if (TryGetSubMenuEntryWidget(subMenusPlaceholder, subMenuRecord) == null)
            {
                somethingChanged = true;
                CreateSubMenuEntryWidget(aggregator, subMenusPlaceholder, subMenuRecord, subMenuName, subMenuDestination, isFirst);
            }
            else
            {
                isFirst.MustBeFalse();
            }
        }

        /// <summary>
        /// Clones the SubMenuEntry link template into the placeholder, replaces its tokens with
        /// this menu's sub-menu names, points its click at the destination, then checks that the
        /// lookup finds the new link.
        /// </summary>
        private void CreateSubMenuEntryWidget(IBaseAggregatorPresenter aggregator, PlaceholderArgument subMenusPlaceholder, StaticRecord subMenuRecord, string subMenuName, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl subMenuDestination, bool isFirst)
        {
            var template = LegacyIntelliWarpContentSnippets.SubMenuEntry;
            var templateFile = template.ToString();
            // The template's single root widget must be a Link; anything else reads as null here.
            var subMenuEntryWidget = subMenusPlaceholder.GetIntelliWarpProvider().GetTemplateBlock(template).Widgets.FirstIfSingleOrDefault() as Link;
            if (subMenuEntryWidget == null)
            {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The screen must have a link widget as its single root widget");
            }

            var newSubMenuEntryWidget = aggregator.CloneFromTemplateAndFixWidths(subMenuEntryWidget, subMenusPlaceholder);
            // These names come from the full Menu; on a proxy the caption attribute and id
            // parameter are null.
            aggregator.ReplaceText(newSubMenuEntryWidget, "R_SubMenuEntityName_R", subMenuEntity.Name);
            aggregator.ReplaceText(newSubMenuEntryWidget, "R_SubMenuEntityCaptionAttr_R", subMenuCaptionAttribute.Name);
            aggregator.ReplaceText(newSubMenuEntryWidget, "R_ActiveSubMenuId_R", subMenuIdParam.Name);
            aggregator.ReplaceText(newSubMenuEntryWidget, "R_SubMenuName_R", subMenuName);

            var onClick = newSubMenuEntryWidget.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().FirstIfSingleOrDefault();
            if (onClick == null)
            {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The screen must have a single button or link");
            }
            SetDestination(onClick, subMenuDestination);

            // The lookup must find this exact widget, which proves the replaced tokens made the
            // class expression use the record.
            if (TryGetSubMenuEntryWidget(subMenusPlaceholder, subMenuRecord) != newSubMenuEntryWidget)
            {   // just a sanity check (if the toolkit hasn't changed, this will never happen)
                LegacyIntelliWarpModelExtensions.InvalidTemplate(templateFile, "The template must have a link widget with the class extended property set");
            }

            aggregator.StartStarsAnimation(newSubMenuEntryWidget);
            aggregator.StartStarsAnimation(menuBlock);
        }

        private void SetDestination(AbstractSubmitWidgetOnClickEvent onClick, IWebDestinationWithUrl destination)
        {
            // The destination is referenced from the click event's eSpace; the callback stores the
            // result in the event's destination property, and AndCheckResult checks the outcome.
            ModelExtensions.TryCreateReference(onClick.OwnerESpace, dest => { AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.SetValue(onClick, dest); }, destination, false).AndCheckResult();
        }

        /// <summary>
        /// Every missing step returns null: proxy, no record with that name, no entry in any
        /// layout, or no single click event.
        /// </summary>
        public IWebDestinationWithUrl GetMenuDestination(string menuName)
        {
            if (menuBlock == null)
            {
                return null;
            }

            // SingleOrDefault throws on duplicate record names.
            var menuRecord = ((Entity)menuEntity).StaticRecords.SingleOrDefault(rec => rec.Name == menuName);
            if (menuRecord == null)
            {
                return null;
            }

            var menuEntryWidget = TryGetTopMenuEntryWidget(menuRecord);
            if (menuEntryWidget == null)
            {
                return null;
            }

            var onClick = menuEntryWidget.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().FirstIfSingleOrDefault();
            if (onClick == null)
            {
                return null;
            }

            // A GoTo destination is unwrapped one level; a destination without a URL gives null.
            var destination = onClick.Destination;
            var go = destination as GoToWebDestination;
            if (go != null)
            {
                destination = go.Destination;
            }
            return destination as IWebDestinationWithUrl;
        }

        /// <summary>
        /// The same chain as GetMenuDestination, with the sub-menu steps added. The top entry must
        /// exist in any layout, but sub-menu links are only found in the drop-down layout.
        /// </summary>
        public IWebDestinationWithUrl GetSubMenuDestination(string menuName, string subMenuName)
        {
            if (menuBlock == null || subMenuEntity == null)
            {
                return null;
            }

            var menuRecord = ((Entity)menuEntity).StaticRecords.SingleOrDefault(rec => rec.Name == menuName);
            if (menuRecord == null)
            {
                return null;
            }

            // The top entry is only checked here; the placeholder search below looks it up again
            // in the drop-down layout.
            if (TryGetTopMenuEntryWidget(menuRecord) == null)
            {
                return null;
            }

            var subMenuRecord = ((Entity)subMenuEntity).StaticRecords.SingleOrDefault(rec => rec.Name == subMenuName);
            if (subMenuRecord == null)
            {
                return null;
            }

            // Null here also when the top entry is a container or If layout, since only drop-down
            // entries have the placeholder.
            var subMenusPlaceholder = (subMenuEntity == null) ? null : TryGetSubMenusPlaceholderWidget(menuRecord);
            if (subMenusPlaceholder == null)
            {
                return null;
            }

            // The link must use the sub-menu record exactly once in its class expression.
            var subMenuEntryWidget = TryGetSubMenuEntryWidget(subMenusPlaceholder, subMenuRecord);
            if (subMenuEntryWidget == null)
            {
                return null;
            }

            var onClick = subMenuEntryWidget.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().FirstIfSingleOrDefault();
            if (onClick == null)
            {
                return null;
            }

            // Unwrapped the same way as for top entries.
            var destination = onClick.Destination;
            var go = destination as GoToWebDestination;
            if (go != null)
            {
                destination = go.Destination;
            } 
            return destination as IWebDestinationWithUrl;
        }
    }
}
