/*
 * Marks a file's content as binary or ASCII, with NotDefined as a third option.
 */
namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum FileType
    { 
        BinaryFile,
        ASCIIFile,
        NotDefined
    }
}
