// Types the interfaces of this library name but the first commit does not hold. Only their names
// are used, so they have no members, except PCMColumnHeader (made by 002's OutputLogger).
using System;
using System.Collections;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// A column of an output pane: its caption and width.
    /// </summary>
    public class PCMColumnHeader
    {
        private string text;
        private int width;

        /// <summary>
        /// Text and width are stored unchecked. A null caption or a negative width passes through
        /// unchanged.
        /// </summary>
        public PCMColumnHeader(string text, int width)
        {
            this.text = text;
            this.width = width;
        }

        public string Text
        {
            get { return text; }
        }

        public int Width
        {
            get { return width; }
        }
    }

    /// <summary>
    /// The attribute is needed on the subclass itself. Being derived from ArrayList does not make a
    /// class binary serializable.
    /// </summary>
    [Serializable]
    public class PCMVerbCollection : ArrayList
    {
    }

    public class PCMPropertyDescriptor
    {
    }

    public class PCMTemplateInformation
    {
    }

    public class PCMCultureInfo
    {
    }

    /// <summary>
    /// These enums declare no members. Their only named value is the default 0, though any int
    /// still casts to them.
    /// </summary>
    public enum HookPhase
    {
    }

    public enum DragAndDropObjectTypes
    {
    }

    public enum FunctionNamingStyle
    {
    }

    public class UserEventArgs : EventArgs
    {
    }

    public class UserSettingChangedEventArgs : EventArgs
    {
    }

    public class SystemSettingChangedEventArgs : EventArgs
    {
    }

    public class NsoVisibleChangedEventArgs : EventArgs
    {
    }

    public class PCMVerbEventArgs : EventArgs
    {
    }

    public class PCMImportVerbEventArgs : EventArgs
    {
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
    public class ProgressInfoEventArgs : EventArgs
    {
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public class PCMParameterDescription
    {
    }

    public class PCMProtocolDefinition
    {
    }

    public class PCMProtocolDefinition_v2
    {
    }
}

namespace DRAVEVIO.PCM.Communication
{
    public class PCMReservationInfo
    {
    }
}
