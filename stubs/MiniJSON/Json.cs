// Stand-in for Stan's Assets' MiniJSON (ANMiniJSON.Json): writes JSON with System.Text.Json.
using System.Text.Json;

namespace ANMiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }
    }
}
