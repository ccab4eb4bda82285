/*
 * Serializable choice between the two kinds of file transfer listed below.
 */
using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    [Serializable]
    public enum FileTransferType
    {
        SPAFileTransfer,
        NativeFileTransfer
    }
}
