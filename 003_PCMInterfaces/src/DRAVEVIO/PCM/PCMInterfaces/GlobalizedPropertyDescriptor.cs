/*
 * Wraps an existing PropertyDescriptor so that a property's display name and description are read
 * from a ResourceManager. Value access, type, read-only state and reset behaviour are all
 * forwarded unchanged to the wrapped descriptor. GlobalizedObject creates one wrapper per
 * property. The resource keys come from a GlobalizedPropertyAttribute on the property when one is
 * present, and otherwise from the property's own display name.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The descriptor that every non-text member of this class forwards to.
        /// </summary>
        private PropertyDescriptor basePropertyDescriptor;
        private string localizedName = "";
        private string localizedDescription = "";
        protected ResourceManager rm;

        /// <summary>
        /// The base constructor copies the wrapped descriptor's name and attributes into this one.
        /// </summary>
        public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor, ResourceManager rsm)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            rm = rsm;
        }

        #region PropertyDescriptorImplementation

        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return basePropertyDescriptor.ComponentType; }
        }

        public override string DisplayName
        {
            get
            {
                string tableName = "";
                string nameStr = "";
                // Only an attribute whose type is exactly GlobalizedPropertyAttribute matches, so
                // a subclass of it is ignored. Without a match, nameStr stays empty.
                foreach (System.Attribute attr in basePropertyDescriptor.Attributes)
                    if (attr.GetType().Equals(typeof(GlobalizedPropertyAttribute)))
                    {
                        nameStr = ((GlobalizedPropertyAttribute)attr).Name;
                        tableName = ((GlobalizedPropertyAttribute)attr).Table;
                    }

                if (tableName.Length == 0)
                    tableName = basePropertyDescriptor.ComponentType.Name + "." +
                    basePropertyDescriptor.ComponentType.Name;

                // Example: a property MyProperty with no attribute, or with an empty Name, uses
                // the key "MyProperty".
                if (nameStr.Length == 0)
                    nameStr = basePropertyDescriptor.DisplayName;

                Console.WriteLine("Displayname: " + nameStr);
                Console.WriteLine("TableName: " + tableName + " Assebly: " + basePropertyDescriptor.ComponentType.Assembly.ToString());

                if (rm != null)
                    Console.WriteLine("RM Loaded");

                // Requires rm to be non-null. A key missing from the resources gives null, and the
                // unlocalized base display name is returned instead.
                string name = rm.GetString(nameStr);
                Console.WriteLine("displayname read");
                localizedName = (name != null ? name : basePropertyDescriptor.DisplayName);
                return localizedName;
            }
        }
        public override string Description
        {
            get
            {
                string tableName = "";
                string descStr = "";
                foreach (System.Attribute attr in basePropertyDescriptor.Attributes)
                    if (attr.GetType().Equals(typeof(GlobalizedPropertyAttribute)))
                    {
                        // Reads the same attribute as DisplayName, but takes the Description key
                        // instead of Name.
                        descStr = ((GlobalizedPropertyAttribute)attr).Description;
                        tableName = ((GlobalizedPropertyAttribute)attr).Table;
                    }

                if (tableName.Length == 0)
                    tableName = basePropertyDescriptor.ComponentType.Name + "." + basePropertyDescriptor.ComponentType.Name;

                // The fallback key is built from the base display name, not from the attribute's
                // Name. Example: a property Timeout without a Description looks up
                // "TimeoutDescription".
                if (descStr.Length == 0)
                    descStr = basePropertyDescriptor.DisplayName + "Description";

                string description = rm.GetString(descStr);
                // A missing key produces an empty description rather than the wrapped descriptor's
                // own text.
                localizedDescription = (description != null ? description : "");
                return localizedDescription;
            }
        }

        /// <summary>
        /// Reading and writing go through the wrapped descriptor, so this wrapper changes only how
        /// the property is shown, not how it is stored.
        /// </summary>
        public override object GetValue(object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return basePropertyDescriptor.IsReadOnly; }
        }

        public override string Name
        {
            get { return basePropertyDescriptor.Name; }
        }

        public override Type PropertyType
        {
            get { return basePropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override void SetValue(object component, object value)
        {
            basePropertyDescriptor.SetValue(component, value);
        }

        #endregion
    }
}
