namespace notifierlib {
    using System;
    using System.Management;
  
    using System.Windows.Forms;
    using System.Net.NetworkInformation;

  

    using System.Security.Principal;

    /// <summary>
    /// Attaches a display text to an enum or class field; the value is read back through reflection
    /// by its consumers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class DBTypeDisplayAttribute : Attribute
    {
        private string _value;
        public DBTypeDisplayAttribute(string value)
        {
            _value = value;
        }
        public string Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Attaches a file name string to a field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class DBFileNameAttribute : Attribute
    {
        private string _value;
        public DBFileNameAttribute(string value)
        {
            _value = value;
        }
        public string Value
        {
            get { return _value; }
        }
    }
    /// <summary>
    /// Attaches a data type name, kept as plain text, to a field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class DBTypeDataTypeAttribute : Attribute
    {
        private string _value;
        public DBTypeDataTypeAttribute(string value)
        {
            _value = value;
        }
        public string Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// general value attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class GeneralValueAttribute : Attribute
    {
        private string _value;
        public GeneralValueAttribute(string value)
        {
            _value = value;
        }
        public string Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Attaches a URL string to a field; it is stored exactly as given and not validated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class URLAttribute : Attribute
    {
        private string _value;
        public URLAttribute(string value)
        {
            _value = value;
        }
        public string Value
        {
            get { return _value; }
        }
    }
}
