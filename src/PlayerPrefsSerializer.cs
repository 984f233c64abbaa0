using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

// Пример использования:
// Save("marker", markerData);
// Marker markerData = (Marker) Load("marker");

public class PlayerPrefsSerializer
{
    public static BinaryFormatter bf = new BinaryFormatter();
    /*
    * Binary Formatters are great for storing data on disc
    * for serialization and deserialization. Because playerprefs
    * strings are highly portable between platform (no writing to disc),
    * binary would be a bit much.
    */

    // Save an object to PlayerPrefs, using a Binary Formatter Stream
    public static void Save(string prefKey, object serializableObject)
    {
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, serializableObject);
        string data = System.Convert.ToBase64String(ms.ToArray());
        PlayerPrefs.SetString(prefKey, data);
    }

    // Returns an object from the PlayerPrefs key string, if it exists
    public static object Load(string prefKey)
    {
        string data = PlayerPrefs.GetString(prefKey, string.Empty);
        if (data == string.Empty)
        {
            // No data was retrieved, return null
            return null;
        }

        // Create a byte array out of the PlayerPref's string, then 
        // put those bytes into a memory stream
        MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(data));

        // Deserialize the object
        return bf.Deserialize(ms);
    }

    public static object Load<T>(string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey)) return default(T);

        // Create a byte array out of the PlayerPref's string, then 
        // put those bytes into a memory stream
        string data = PlayerPrefs.GetString(prefKey);
        MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(data));

        // Deserialize the object
        return (T)bf.Deserialize(ms);
    }

    /*
    * PlayerPrefsSerializer has no other methods for
    * other playerPref functions. We only need these for
    * Save and Load anyways.
    */
}
