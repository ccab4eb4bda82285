/*
 * Serializable selector among the three parameter access methods named below.
 */
using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    [Serializable]
    public enum ParameterAccessType
    {
        TransparentSPA,
        NativeParameterAccess,
        XSAT
    }
}
