/*
 * Attribute carrying a public integer Priority field, zero by default.
 */
using System;

namespace ServiceStudio.Model {
    public class ModelAPIConstructorAttribute : Attribute {
        public int Priority;
    }
}
