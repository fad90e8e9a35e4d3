/*
 * Pairs an error message string with a long status code.
 */
namespace Game.Http
{
    public struct HttpError
    {
        public string error;
        public long statusCode;
    }
}
