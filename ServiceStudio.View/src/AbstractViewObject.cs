/*
 * Base for view objects that track a generation number and a decoration, calling an overridable
 * hook only when either one actually changes, so subclasses can override the hooks to react.
 */
namespace ServiceStudio.View
{
    public abstract class AbstractViewObject
    {
        private long generation;
        private Decoration decoration;

        protected AbstractViewObject()
        {
            // The field starts at 0, so setting -1 counts as a change and runs
            // AfterGenerationChanged from the base constructor, before any derived constructor
            // body.
            Generation = -1;
        }

        public long Generation
        {
            get => generation;
            set
            {
                if (generation != value)
                {
                    generation = value;
                    AfterGenerationChanged();
                }
            }
        }

        public Decoration Decoration
        {
            get => decoration;
            set
            {
                if (decoration != value)
                {
                    decoration = value;
                    AfterDecorationChanged();
                }
            }
        }

        protected virtual void AfterGenerationChanged()
        {
        }

        protected virtual void AfterDecorationChanged()
        {
        }
    }
}
