/*
 * Stores game progress or a settings string as a .bin file under the application's persistent data
 * folder and reads it back. Both directions share one routine per kind of data, HandleSaveData or
 * HandleSaveSettingsData. Each routine passes a BinaryWriter or BinaryReader to BinaryHandler
 * field by field, so reading follows the same sequence writing laid down. Loading a file that does
 * not exist first writes a default, an empty SaveData or an empty string, and returns it.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace SaveSystem
{
    public class SaveDataHandler
    {
        // save the data to a file
        public void WriteDataToFile(object data, string foldername, string filename)
        {
            try
            {
                string folderPath = Path.Combine(Application.persistentDataPath, foldername);
                string newFileName = filename + ".bin";
                if(!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                    DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
                    // The folder is marked read-only and hidden only when this call creates it.
                    dirInfo.Attributes = dirInfo.Attributes | FileAttributes.ReadOnly | FileAttributes.Hidden;
                }
                
                using(BinaryWriter binaryStream = new BinaryWriter(new FileStream(Path.Combine(folderPath, newFileName), FileMode.OpenOrCreate), Encoding.ASCII))
                {
                    // Data is dispatched by exact runtime type; any other type still opens or
                    // creates the file but writes nothing to it.
                    if (data.GetType() == typeof(SaveData))
                    {
                        HandleSaveData(binaryStream, ref data);
                    }

                    if (data.GetType() == typeof(string))
                    {
                        HandleSaveSettingsData(binaryStream, ref data);
                    }
                }
            }
            catch(Exception e)
            {
                // Errors are logged with their stack trace and passed on to the caller.
                Debug.LogFormat("{0} {1} {2}", e.Message, Environment.NewLine, e.StackTrace);
                throw e;
            }
        }

        // gets the data from a file
        public object LoadDataFromBinaryFile(string foldername, string filename){
            string newFileName = filename + ".bin";
            string filePath = Path.Combine(Application.persistentDataPath, foldername, newFileName);
            object saveData = new SaveData();
            object saveSettingsData = "";
                
            // The settings file is recognised by name and read as a single string; every other
            // name is read as SaveData.
            if (filename.Equals(UISaveSystem.FILE_NAME))
            {
                if(!File.Exists(filePath))
                {
                    WriteDataToFile(saveSettingsData, foldername, filename);
                    return saveSettingsData;
                }

                using (FileStream stream = File.OpenRead(filePath))
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        HandleSaveSettingsData(reader, ref saveSettingsData);
                        return saveSettingsData;
                    }
                }
            }

            if(!File.Exists(filePath))
            {
                WriteDataToFile(saveData, foldername, filename);
                return saveData;
            }


            using (FileStream stream = File.OpenRead(filePath))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    HandleSaveData(reader, ref saveData);
                    return saveData;
                }
            }
        }

        /// <summary>
        /// Fields are handled in a fixed order and the file stores no field names, so adding,
        /// removing or reordering lines here changes the layout that existing files were written
        /// with.
        /// </summary>
        private void HandleSaveData(IDisposable binaryStream, ref object data)
        {
            SaveData saveData = (SaveData)data;
            BinaryHandler.HandleDictionaryAsBinary(binaryStream, ref saveData.ItemStates);
            BinaryHandler.HandleDictionaryAsBinary(binaryStream, ref saveData.DoorStates);
            BinaryHandler.HandleDictionaryAsBinary(binaryStream, ref saveData.ToggleableObjectStates);
            BinaryHandler.HandleArrayAsBinary(binaryStream, ref saveData.Keys);
            BinaryHandler.HandleArrayAsBinary(binaryStream, ref saveData.AudioTracksToPlay);
            BinaryHandler.HandleArrayAsBinary(binaryStream, ref saveData.ActiveSceneNames);
            BinaryHandler.HandleArrayAsBinary(binaryStream, ref saveData.PlayerSpawnLocation);
            BinaryHandler.HandleArrayAsBinary(binaryStream, ref saveData.MonsterSpawnLocation);
            BinaryHandler.HandleArrayAsBinary(binaryStream, ref saveData.MonsterSpawnRotation);
            BinaryHandler.HandleValueAsBinary(binaryStream, ref saveData.MonsterEnum);
            BinaryHandler.HandleValueAsBinary(binaryStream, ref saveData.MonsterIsInIdleState);
            BinaryHandler.HandleValueAsBinary(binaryStream, ref saveData.LightSwitchStatus);
            BinaryHandler.HandleValueAsBinary(binaryStream, ref saveData.PlayerHasFlashlight);
        }

        private void HandleSaveSettingsData(IDisposable binaryStream, ref object data)
        {
            // newData holds the incoming string before a read can replace data, and is what a
            // write stores.
            string newData = (string)data;

            if (binaryStream.GetType() == typeof(BinaryReader))
            {
                try{
                    data = (string)BinaryHandler.ReadValueAsBinary<string>((BinaryReader) binaryStream);
                }catch(EndOfStreamException) {
                    // A file too short to hold a string, such as one left empty, loads as null.
                    data = null;
                }
            }

            if (binaryStream.GetType() == typeof(BinaryWriter))
            {
                BinaryHandler.WriteValueAsBinary(newData, (BinaryWriter) binaryStream);
            }
        }
    }
}
