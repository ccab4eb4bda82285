/*
 * Base class for objects whose properties should appear with localized names and descriptions in a
 * TypeDescriptor consumer such as a property grid. Its ICustomTypeDescriptor methods pass every
 * query to TypeDescriptor with the default behaviour, except the two GetProperties overloads.
 * These wrap each default property descriptor in a GlobalizedPropertyDescriptor that shares the
 * ResourceManager given to the constructor. The wrappers then read names and descriptions from
 * that manager.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public class GlobalizedObject : System.ComponentModel.ICustomTypeDescriptor
    {
        private PropertyDescriptorCollection globalizedProps;
        private ResourceManager resourceManager;

        public GlobalizedObject(ResourceManager rsm)
        {
            resourceManager = rsm;
        }

        #region ICustomTypeDescriptorImplementation

        public string GetClassName()
        {
            // Passing true tells TypeDescriptor to skip this object's own ICustomTypeDescriptor
            // implementation, so it returns default metadata instead of calling back into these
            // methods. The other forwarding methods rely on the same flag.
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection baseProps = TypeDescriptor.GetProperties(this, attributes, true);
            // Each call builds a fresh collection and wraps every base descriptor, so
            // globalizedProps only holds the most recent result.
            globalizedProps = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor baseProp in baseProps)
                globalizedProps.Add(new GlobalizedPropertyDescriptor(baseProp, resourceManager));

            return globalizedProps;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection baseProps = TypeDescriptor.GetProperties(this, true);
            globalizedProps = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor baseProp in baseProps)
                globalizedProps.Add(new GlobalizedPropertyDescriptor(baseProp, resourceManager));

            return globalizedProps;
        }

        /// <summary>
        /// Values belong to this object itself, because the wrappers hand GetValue and SetValue
        /// straight to the reflected base descriptors.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }

}
