/*
 * Raised when a property bag's Owner has not been set, naming that bag's TableName in a fixed
 * explanatory Message.
 */
namespace DRAVEVIO.PCM.Data.Exceptions
{
    using System;
    using Data;

    public class OwnerPropertyNotSetException : Exception
    {
        #region Fields (1) 

        private PropertyBag propertyBag;

        #endregion Fields 

        #region Constructors (1) 

        public OwnerPropertyNotSetException(PropertyBag propertyBag)
        {
            this.propertyBag = propertyBag; 
        }

        #endregion Constructors 

        #region Properties (2) 

        private PropertyBag PropertyBag
        {
            get { return propertyBag; }
        }

        /// <summary>
        /// Message dereferences the stored bag, so a null bag passed to the constructor makes
        /// reading Message throw NullReferenceException instead of returning the text.
        /// </summary>
        public override string Message
        {
            get { return "OwnerPropertyNotSetException occurred.\n\nThe \"Owner\"-property of the PropertyTable-instance by the name of '" + this.PropertyBag.TableName + "' has not been set. This property is automatically, when this PropertyTable instance is bound to a given IDataStructureObject-instace with the SetPropertyTable-method."; }
        }

        #endregion Properties 
    }
}
