using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Game.Story
{
    /// <summary>
    /// Reads objects saved with .NET binary serialization (the story node trees).
    /// </summary>
    public static class BinaryUtil
    {
        public static object FormatterBytesObject(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
#pragma warning disable SYSLIB0011
                return new BinaryFormatter().Deserialize(stream);
#pragma warning restore SYSLIB0011
            }
        }
    }
}
