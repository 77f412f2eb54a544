/*
 * Presenter for an extended select-data view that loads the view once the base constructor has set
 * it up with no merge context. Text selection and inner selection are plain stored values, and
 * every object counts as shown, so nothing is filtered out.
 */
using ServiceStudio.Commands;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.Presenter {
    public class ExtendedSelectDataPresenter : AbstractEditorWithSelectionPresenter, IExtendedSelectDataPresenter {
        public ExtendedSelectDataPresenter(string id, IPresenter parentPresenter, IExtendedSelectDataView view)
            : base(id, parentPresenter, MergeContext.None, view) {
            view.Load();
        }

        /// <summary>
        /// Holds whatever selection was last assigned, with no check or notification when it is
        /// set.
        /// </summary>
        private TextSelection textSelection;
        public override TextSelection TextSelection {
            get { return this.textSelection; }
            set { this.textSelection = value; }
        }

        private IEnumerable<ICommandTarget> innerSelection;
        protected override IEnumerable<ICommandTarget> InnerSelection {
            get { return this.innerSelection; }
            set { this.innerSelection = value; }
        }
    
        public override bool IsShown(AbstractObject obj) {
            return true;
        }
    }
}
