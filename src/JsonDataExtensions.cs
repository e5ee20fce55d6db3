using LitJson;

/// <summary>
/// JsonData.JsonDataAsDictionary(), which the LitJson package lacks: a new, empty JSON object.
/// </summary>
public static class JsonDataExtensions {
    extension(JsonData) {
        public static JsonData JsonDataAsDictionary() {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Object);
            return data;
        }
    }
}
