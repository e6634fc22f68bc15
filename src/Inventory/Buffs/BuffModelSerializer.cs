using System.Text.Json;

namespace Inventory.Buffs
{
    /// <summary>
    /// Writes a BuffModel's public fields as JSON. Reading copies the fields CopyBuffModel copies
    /// into an existing model.
    /// </summary>
    public static class BuffModelSerializer
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToData(BuffModel buffModel)
        {
            return JsonSerializer.Serialize(buffModel, options);
        }

        public static void SetData(string data, BuffModel buffModel)
        {
            buffModel.CopyBuffModel(JsonSerializer.Deserialize<BuffModel>(data, options));
        }
    }
}
