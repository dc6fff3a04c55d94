/*
 * Owns the in-memory player, game and setting records for the session and persists each one
 * through JsonReader. The constructor either resets all three or loads each from disk, replacing
 * any that is missing or unreadable with a fresh default that is saved at once. It then sets
 * MoneyGames.userDataLoading. JsonReader, GameGlobal and MoneyGames must exist before
 * construction. Getters return the live objects, so edits made through them reach disk only when
 * the matching Save method runs.
 */
using UnityEngine;

public class RecordManager
{
    JsonModels.JsonPlayerData player_data;
    JsonModels.JsonGameData game_data;
    JsonModels.JsonSettingData setting_data;

    public RecordManager()
    {
        // When clean_data is set, saved files are ignored and overwritten with defaults, and no
        // download wait is flagged.
        if (GameGlobal.Get().clean_data == true)
        {
            ResetPlayerData();
            ResetSettingData();
            ResetGameData();
            MoneyGames.Get().userDataLoading = false;
        }
        else
        {
            // Each record is read in its own try block, so a corrupt file resets only that record
            // and keeps the other two.
            try
            {
                player_data = JsonReader.Get().ReadPlayerData();
            }
            catch (System.Exception e)
            {
                Debug.LogError("ReadPlayerData Error " + e.Message);
            }
            if (player_data == null)
            {
                ResetPlayerData();
            }

            try
            {
                setting_data = JsonReader.Get().ReadSettingData();
            }
            catch (System.Exception e)
            {
                Debug.LogError("ReadSettingData Error " + e.Message);
            }
            if (setting_data == null)
            {
                ResetSettingData();
            }

            try
            {
                game_data = JsonReader.Get().ReadGameData();
            }
            catch (System.Exception e)
            {
                Debug.LogError("ReadGameData Error " + e.Message);
            }
            if (game_data == null)
            {
                ResetGameData();
            }
            // player_data is never null here, because the step above replaced a null with a
            // default.
            if (Application.platform == RuntimePlatform.Android && GameGlobal.Get().downloadUserData == true)
            {
                // A fresh record has money 0, which sets the flag to true; a saved money of 1.5
                // sets it to false.
                if (player_data.money <= 0)
                    MoneyGames.Get().userDataLoading = true;
                else
                    MoneyGames.Get().userDataLoading = false;
            }
            else
            {
                MoneyGames.Get().userDataLoading = false;
            }
        }
    }

    public void SavePlayerData()
    {
        JsonReader.Get().SaveData(JsonReader.Filename_PlayerData, player_data);
    }

    public void SaveGameData()
    {
        JsonReader.Get().SaveData(JsonReader.Filename_Game_Data, game_data);
    }

    public void SaveSettingData()
    {
        JsonReader.Get().SaveData(JsonReader.Filename_SettingData, setting_data);
    }

    public JsonModels.JsonSettingData GetSettingData()
    {
        return setting_data;
    }

    public JsonModels.JsonPlayerData GetPlayerData()
    {
        return player_data;
    }

    public JsonModels.JsonGameData GetGameData()
    {
        return game_data;
    }

    /// <summary>
    /// Each reset saves at once, so a default written here replaces any unreadable file on disk.
    /// </summary>
    void ResetPlayerData()
    {
        player_data = new JsonModels.JsonPlayerData();
        SavePlayerData();
    }

    void ResetSettingData()
    {
        setting_data = new JsonModels.JsonSettingData();
        SaveSettingData();
    }

    void ResetGameData()
    {
        game_data = new JsonModels.JsonGameData();
        SaveGameData();
    }

    public void ResetAllData()
    {
        ResetPlayerData();
        ResetGameData();
        ResetSettingData();
    }

    /// <summary>
    /// Replaces the record in memory only; SavePlayerData must follow for the change to reach disk.
    /// </summary>
    public void LoadPlayerData(JsonModels.JsonPlayerData data)
    {
        player_data = data;
    }

    public void LoadGameData(JsonModels.JsonGameData data)
    {
        game_data = data;
    }

    public void ChangeSound()
    {
        // ChangeSound and ChangeVibrate only flip the flag and save; nothing else is notified.
        setting_data.sound = !setting_data.sound;
        SaveSettingData();
    }

    public void ChangeMusic()
    {
        setting_data.music = !setting_data.music;
        // Mute is the inverse of the flag, so music turned on passes false.
        FPSCommon.Get().SetMusicMute(!setting_data.music);
        SaveSettingData();
    }

    public void ChangeVibrate()
    {
        setting_data.vibrate = !setting_data.vibrate;
        SaveSettingData();
    }
}
