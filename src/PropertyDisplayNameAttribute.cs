/*
 * Gives grid properties Japanese labels. PropertyDisplayNameAttribute stores a label on a
 * property. PropertyDisplayPropertyDescriptor wraps another descriptor and reports that label as
 * its DisplayName, and PropertyDisplayConverter wraps each property of a nested object in it.
 * CellInfoConverter uses the same descriptor for CellInfo's own properties.
 */
using System;
using System.ComponentModel;

namespace JalvoRia.ExcelCreator.Design
{
    [AttributeUsage(AttributeTargets.Property)]
    class PropertyDisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Set only by the constructor and exposed without a setter, so the label is fixed where
        /// the attribute is declared.
        /// </summary>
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

    /// <summary>
    /// Wraps another property descriptor. The grid shows the PropertyDisplayNameAttribute's text
    /// as its name, or the property's own name where it has none; all else is passed through.
    /// </summary>
    class PropertyDisplayPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor innerProperty;

        /// <summary>
        /// The base constructor takes the name and attributes from desc. innerProperty is kept so
        /// that each overridden member can forward to it.
        /// </summary>
        public PropertyDisplayPropertyDescriptor(PropertyDescriptor desc)
            : base(desc)
        {
            innerProperty = desc;
        }

        public override string DisplayName
        {
            get
            {
                // Indexing by type gives null when the property has no such attribute, which leads
                // to the fallback to Name. For example, CellInfo.WrapText shows as 折り返して全体を表示.
                PropertyDisplayNameAttribute attr = (PropertyDisplayNameAttribute)innerProperty.Attributes[typeof(PropertyDisplayNameAttribute)];
                return attr != null ? attr.PropertyDisplayName : innerProperty.Name;
            }
        }

        public override Type ComponentType
        {
            get { return innerProperty.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return innerProperty.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return innerProperty.PropertyType; }
        }

        public override TypeConverter Converter
        {
            get { return innerProperty.Converter; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return innerProperty.GetEditor(editorBaseType);
        }

        public override bool CanResetValue(object component)
        {
            return innerProperty.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return innerProperty.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            innerProperty.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            innerProperty.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return innerProperty.ShouldSerializeValue(component);
        }
    }

    /// <summary>
    /// Opens a part of CellInfo in the grid with its properties under their Japanese names.
    /// </summary>
    class PropertyDisplayConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            // The caller's attribute filter is applied here, so any property it excludes is never
            // wrapped or shown.
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(value, attributes, true))
            {
                properties.Add(new PropertyDisplayPropertyDescriptor(prop));
            }
            return properties;
        }
    }
}
