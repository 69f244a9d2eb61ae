using System;

namespace JalvoRia.ExcelCreator.Design
{
    /// <summary>
    /// Only properties can carry this attribute. On CellInfo it holds the Japanese label placed
    /// next to Category and Description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    class PropertyDisplayNameAttribute : Attribute
    {
        private string myPropertyDisplayName;

        public PropertyDisplayNameAttribute(string name)
        {
            myPropertyDisplayName = name;
        }

        public string PropertyDisplayName
        {
            get { return myPropertyDisplayName; }
        }
    }
}
