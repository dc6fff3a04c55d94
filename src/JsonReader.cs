/*
 * Reads and writes the three saved records as JSON files under Application.persistentDataPath, and
 * loads read-only configuration tables. Tables come from StreamingAssets/JsonConfig, with
 * Resources/JsonConfig as the fallback. Tables read through ReadConfigs are cached per type name
 * in configList, and login configs in their own field, so each is parsed at most once per
 * successful load. The constructor registers the instance for the static Get, so one must be
 * created before RecordManager or any other caller uses Get.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using static JsonModels;

public class JsonReader
{
    /// <summary>
    /// These names are passed to SaveData as well, so reads and writes of a record always meet at
    /// the same file.
    /// </summary>
    public static string Filename_PlayerData = "player_data.json";
    public static string Filename_Game_Data = "game_data.json";
    public static string Filename_SettingData = "setting_data.json";

    /// <summary>
    /// Set by the most recently constructed instance; Get returns null until a constructor has run.
    /// </summary>
    static JsonReader _inst;
    List<LoginConfig> _json_login_config = null;
    Dictionary<string, object> configList;

    public JsonReader()
    {
        configList = new Dictionary<string, object>();
        _inst = this;
    }
    public static JsonReader Get()
    {
        return _inst;
    }

    /// <summary>
    /// Returns null when the file is missing or empty, which tells RecordManager to build a fresh
    /// record. Malformed JSON throws from the deserializer instead.
    /// </summary>
    public JsonPlayerData ReadPlayerData()
    {
        string filePath = GetDataPath(Filename_PlayerData);
        if (string.IsNullOrEmpty(filePath))
            return null;
        if (File.Exists(filePath) == false)
        {
            Debug.LogWarning("filePath 找不到文件！  JsonData/" + Filename_PlayerData);
            return null;
        }
        string dataAsJson = File.ReadAllText(filePath);
        if (string.IsNullOrEmpty(dataAsJson))
        {
            Debug.LogError("ReadAllText 读取不到文件内容！  JsonData/" + Filename_PlayerData);
            return null;
        }
        // Fields absent from the file keep the defaults set by JsonPlayerData's constructor.
        return JsonConvert.DeserializeObject<JsonPlayerData>(dataAsJson);
    }

    public JsonGameData ReadGameData()
    {
        string filePath = GetDataPath(Filename_Game_Data);
        if (string.IsNullOrEmpty(filePath))
            return null;
        if (File.Exists(filePath) == false)
        {
            Debug.LogWarning("filePath 找不到文件！  JsonData/" + Filename_Game_Data);
            return null;
        }
        string dataAsJson = File.ReadAllText(filePath);
        if (string.IsNullOrEmpty(dataAsJson))
        {
            Debug.LogError("ReadAllText 读取不到文件内容！  JsonData/" + Filename_Game_Data);
            return null;
        }
        return JsonConvert.DeserializeObject<JsonGameData>(dataAsJson);
    }

    public JsonSettingData ReadSettingData()
    {
        string filePath = GetDataPath(Filename_SettingData);
        if (string.IsNullOrEmpty(filePath))
            return null;
        if (File.Exists(filePath) == false)
        {
            Debug.LogWarning("filePath 找不到文件！  JsonData/" + Filename_SettingData);
            return null;
        }
        string dataAsJson = File.ReadAllText(filePath);
        if (string.IsNullOrEmpty(dataAsJson))
        {
            Debug.LogError("ReadAllText 读取不到文件内容！  JsonData/" + Filename_SettingData);
            return null;
        }
        return JsonConvert.DeserializeObject<JsonSettingData>(dataAsJson);
    }

    /// <summary>
    /// The cache is filled only on success. A failed load returns null and is retried on the next
    /// call.
    /// </summary>
    public List<LoginConfig> ReadLoginConfigs()
    {
        if (_json_login_config != null)
            return _json_login_config;
        string key = "LoginConfig";
        string loadText = LoadConfig(key);
        if (loadText == null)
            return null;
        _json_login_config = JsonConvert.DeserializeObject<List<LoginConfig>>(loadText);
        return _json_login_config;
    }

    /// <summary>
    /// 获取连续登录的天数礼物信息
    /// </summary>
    /// <param name="day">第几天的数据表的配置信息</param>
    /// <returns></returns>
    public LoginConfig GetLoginData(string day)
    {
        // A linear search by exact id text; it returns null when no row matches.
        foreach (LoginConfig data in ReadLoginConfigs())
        {
            if (data.id == day)
                return data;
        }
        return null;
    }

    public Dictionary<string, T> ReadConfigs<T>()
    {
        // A nested type prints as Outer+Inner, for example JsonModels+LevelConfig, which becomes
        // LevelConfig. That name is both the cache key and the file name.
        string key = typeof(T).ToString();
        if (key.Contains("+"))
            key = key.Split('+')[1].Trim();
        // Returns the cached dictionary itself, so a change one caller makes to it is seen by
        // every later caller.
        if (configList.ContainsKey(key))
            return configList[key] as Dictionary<string, T>;

        string loadText = LoadConfig(key);
        Dictionary<string, T> dic = new Dictionary<string, T>();
        var result = JsonConvert.DeserializeObject<List<T>>(loadText);
        foreach (T obj in result)
        {
            // The as-cast yields null for a T that does not derive from JsonBaseModel.
            // Dictionary.Add throws on a repeated id, and in that case the table is not cached.
            dic.Add((obj as JsonBaseModel).id, obj);
        }
        // Added only after every row is inserted, so a partly built table never enters the cache.
        configList.Add(key, dic);
        return dic;
    }

    public T ReadConfigs<T>(string key)
    {
        Dictionary<string, T> dic = ReadConfigs<T>();
        if (dic.ContainsKey(key))
        {
            return dic[key];
        }
        // For the class row types here, default(T) is null, so a missing id returns null.
        return default(T);
    }

    public static string GetConfigPath(string name)
    {
        // On platforms where streaming assets are not plain files, such as inside an Android
        // package, File.Exists fails and LoadConfig falls back to Resources.
        return Application.streamingAssetsPath + "/JsonConfig/" + name;
    }

    public static string ReadResourcesFile(string filePath)
    {
        // Resources paths have no extension and are relative to a Resources folder.
        TextAsset txt = Resources.Load<TextAsset>(filePath);
        return txt.text;
    }

    public string GetDataPath(string fileName)
    {
        // Only the file name varies, so all three records sit side by side in the persistent data
        // folder.
        return Application.persistentDataPath + "/" + fileName;
    }

    static string LoadConfig(string fileName)
    {
        string loadText = "";
        string filePath = GetConfigPath(fileName + ".json");
        if (string.IsNullOrEmpty(filePath))
            return null;

        // A file in streaming assets takes priority, and the built-in Resources copy is read only
        // when none exists.
        if (File.Exists(filePath))
        {
            loadText = File.ReadAllText(filePath);
        }
        else
        {
            loadText = ReadResourcesFile("JsonConfig/" + fileName);
        }
        // Both sources end here, so an empty result from either is logged and reported as null.
        if (string.IsNullOrEmpty(loadText))
        {
            Debug.LogError("ReadResourcesFile 找不到文件！ JsonConfig/" + fileName);
            return null;
        }
        return loadText;
    }

    /// <summary>
    /// Overwrites the whole file each time with the full serialized object. A write or
    /// serialization error is logged and swallowed, so the caller never learns that the save
    /// failed.
    /// </summary>
    public void SaveData(string fileName, object jsonObject)
    {
        string filePath = GetDataPath(fileName);
        if (string.IsNullOrEmpty(filePath))
            return;
        if (File.Exists(filePath) == false)
        {
            Debug.Log("SaveData 初次保存文件！  JsonData/" + fileName);
        }
        try
        {
            JsonConvert.SerializeObject(jsonObject);
            // A Dictionary field such as questList is written as a JSON object keyed by its string
            // keys.
            File.WriteAllText(filePath, JsonConvert.SerializeObject(jsonObject));
        }
        catch (System.Exception e)
        {
            Debug.LogError("File.WriteAllText 出错！" + fileName);
            Debug.LogError(e);
        }
    }
}
