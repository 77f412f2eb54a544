using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Marks a widget class whose placement inside its parent is to be validated (the SMS widgets
    /// If, Text and ShowRecord set it to true).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ValidateContainmentAttribute : Attribute
    {
        public ValidateContainmentAttribute(bool validate)
        {
            Validate = validate;
        }

        public bool Validate { get; }
    }
}
