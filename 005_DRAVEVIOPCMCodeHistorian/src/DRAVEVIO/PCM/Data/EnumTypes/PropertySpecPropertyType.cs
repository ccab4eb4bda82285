/*
 * Numbers the PropertySpec attributes, such as category, default value, editor and type converter,
 * as distinct kinds.
 */
namespace DRAVEVIO.PCM.Data.EnumTypes
{
    internal enum PropertySpecPropertyType
    {
        CATEGORY = 0,
        DEFAULTVALUE = 1,
        DESCRIPTION = 2,
        EDITOR = 3,
        NAME = 4,
        TYPE = 5,
        TYPECONVERTER = 6,
        DISPLAYNAME = 7
    }
}
