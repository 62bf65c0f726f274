// Stand-in for the Unity engine: JsonUtility, which writes an object's public fields as JSON.
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Unity's JsonUtility also writes private fields marked SerializeField and skips
        /// NonSerialized ones; these options write public fields only, NonSerialized ones included.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    ti =>
                    {
                        if (ti.Kind != JsonTypeInfoKind.Object) return;
                        for (int i = ti.Properties.Count - 1; i >= 0; i--)
                            if (ti.Properties[i].AttributeProvider is PropertyInfo) ti.Properties.RemoveAt(i);
                    }
                }
            }
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
    }
}
