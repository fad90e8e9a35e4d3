/*
 * Three-way HTTP outcome; TimeOut is value 0 and therefore the default.
 */
namespace Game.Http
{
    public enum EnumHttpResponseStatus
    {
        TimeOut,
        UnexpectError,
        Other
    }
}
