// Stand-in for GameDevWare.Serialization's Json: hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    public static class Json
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
