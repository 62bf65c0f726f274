// Stand-in for GameDevWare.Serialization's MsgPack: hands on to MessagePack with the contractless
// resolver, so an object is written as a map keyed by its public field and property names.
using System.IO;
using MessagePack;
using MessagePack.Resolvers;

namespace GameDevWare.Serialization.MsgPack
{
    public static class MsgPack
    {
        private static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard.WithResolver(ContractlessStandardResolver.Instance);

        public static void Serialize<T>(T value, Stream stream)
        {
            MessagePackSerializer.Serialize(stream, value, Options);
        }

        public static T Deserialize<T>(Stream stream)
        {
            return MessagePackSerializer.Deserialize<T>(stream, Options);
        }
    }
}
