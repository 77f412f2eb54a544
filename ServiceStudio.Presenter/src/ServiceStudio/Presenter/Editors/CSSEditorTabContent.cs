/*
 * Holds the values a CSS editor tab is opened with: its tab and window titles, the edited object,
 * an optional property and whether the styles editor is shown. All values are set once in the
 * constructor and exposed through read-only getters, so an instance never changes after creation.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.Editors
{
    public class CSSEditorTabContent
    {
        private readonly string _tabTitle; //tab name
        private readonly string _windowTitle; //window title
        private readonly AbstractObject _object; //obj
        private readonly PropertyDescriptor _property;  //property
        private readonly bool _showStylesEditor;
        
        /// <summary>
        /// The property defaults to null when the caller passes none.
        /// </summary>
        public CSSEditorTabContent(string tabTitle, string windowTitle, bool showStylesEditor, AbstractObject obj, PropertyDescriptor property = null)
        {
            _tabTitle = tabTitle;
            _windowTitle = windowTitle;
            _object = obj;
            _property = property;
            _showStylesEditor = showStylesEditor;
        }

        public string TabTitle
        {
            get { return _tabTitle; }
        }

         public string WindowTitle
        {
            get { return _windowTitle; }
        }

        public AbstractObject Object
        {
            get { return _object; }
        }

        public PropertyDescriptor Property
        {
            get { return _property; }
        }
        
        public bool ShowStylesEditor
        {
            get { return _showStylesEditor; }
        }
    }
}
