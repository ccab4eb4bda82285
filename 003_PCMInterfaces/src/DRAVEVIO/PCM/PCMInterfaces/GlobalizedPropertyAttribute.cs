using System;
using System.ComponentModel;

namespace DRAVEVIO.PCM.PCMInterfaces
{

    /// <summary>
    /// This attribute is placed on properties whose display name and description
    /// are looked up in a resource manager. Name and Description give the resource
    /// keys; if they are empty, the property's display name (and display name
    /// followed by "Description") are used as keys.
    /// 
    /// [GlobalizedProperty("MyPropertyName", Description = "MyPropertyDescription")]
    /// public string MyProperty
    /// {
    ///     get	{ return MyPropertyValue; }
    ///     set	{ MyPropertyValue = value; }
    /// }
    ///
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class GlobalizedPropertyAttribute: System.Attribute
    {
        /// <summary>
        /// An empty Name makes the descriptor use the property's display name as the key. An empty
        /// Description makes it use the display name followed by "Description".
        /// </summary>
        private string resourceName = "";
        private string resourceDescription = "";
        /// <summary>
        /// When this is empty, the descriptor builds "Type.Type" from the component type's name,
        /// e.g. "Foo.Foo".
        /// </summary>
        private string resourceTable = "";

        /// <summary>
        /// name is a resource key, not the text that is shown.
        /// </summary>
        public GlobalizedPropertyAttribute(string name)
        {
            resourceName = name;
        }

        public string Name
        {
            get
            {
                return resourceName;
            }
            set
            {
                resourceName = value;
            }
        }

        public string Description
        {
            get
            {
                return resourceDescription;
            }
            set
            {
                resourceDescription = value;
            }
        }

        public string Table
        {
            get
            {
                return resourceTable;
            }
            set
            {
                resourceTable = value;
            }
        }
    }
}
