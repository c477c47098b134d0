/*
 * Two enums with implicit values counting from 0: image types and LED colors.
 */
namespace ImagequalityEngine
{
    public enum ImageType
    {
        TypeOne,
        TypeTwo,
        TypeThree
       
    }

    public enum LedType
    {
        RedLed,
        GreenLed,
        BlueLed,
        WhiteLed

    }
}
