/*
 * Deserialises a JSON string into type T through LitJson's JsonMapper.
 */
using LitJson;

public class JsonManager
{
    public static T Json2Object<T>(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }
}
