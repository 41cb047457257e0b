/*
 * Reads and writes the options JSON through one shared SaveDataHandler under a fixed folder and
 * file name; Init must run before SaveSettings or LoadSettings, since both use the handler it
 * creates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class UISaveSystem
{
    public static readonly string SAVE_FOLDER_NAME = "OptionSettings";
    public static readonly string FILE_NAME = "option_settings";

    private static SaveSystem.SaveDataHandler handler;

    public static void Init()
    {
        handler = new SaveSystem.SaveDataHandler();
    }

    public static void SaveSettings(string jsonString)
    {
        handler.WriteDataToFile(jsonString, SAVE_FOLDER_NAME, FILE_NAME);
    }

    public static string LoadSettings()
    {
        return (string)handler.LoadDataFromBinaryFile(SAVE_FOLDER_NAME, FILE_NAME);
    }
}
