/*
 * Saves and restores audio settings and the displayed model id as one text file of space-separated
 * "key:value" pairs under Unity's persistent data path. SaveData reads the live values from
 * MusicManager and GameData. LoadData parses the file and pushes the values back into them, or
 * creates the file from the current volumes and the default id when it is missing. LoadData goes
 * through MusicManager.SetMusicVolume, which writes to the music source, so MusicManager.Init has
 * to have run first.
 */
using System;
using System.IO;
using System.Text;
/// <summary>
/// 存储本地数据,声音大小,收藏模型
/// </summary>
using CellWar;
using UnityEngine;

namespace BelriLix
{
    public class LocalDataManager : Singleton<LocalDataManager>
    {
        string MusicVolume = "MusicVolume";
        string AudioVolume = "AudioVolume";
        /// <summary>
        /// The three key strings are written verbatim before each colon, so renaming one means
        /// files saved earlier lose that setting on load.
        /// </summary>
        string FavoriteId = "Favorite";
        /// <summary>
        /// Model id stored when the file is new, or when the file has no Favorite entry.
        /// </summary>
        private int DefaultModelId = 20101;
        private string PlayerName = "PlayerName";

        public void SaveData()
        {
            string filePath = Application.persistentDataPath + "/GameLocalData";
            StreamWriter sw = new StreamWriter(filePath);
            // With both volumes at 1 and model 20101, the file holds "MusicVolume:1 AudioVolume:1
            // Favorite:20101". The space and colon separators are what LoadData splits on.
            sw.Write(MusicVolume + ":" + MusicManager.Instance.MusicVolume + " " + AudioVolume + ":" + MusicManager.Instance.AudioVolume
                + " " + FavoriteId + ":" + GameData.Instance.DisplayModelId);
            sw.Close();
        }

        public void LoadData()
        {
            string filePath = Application.persistentDataPath + "/GameLocalData";
            if (!File.Exists(filePath))
            {

                FileStream fs = File.Create(filePath);
                fs.Close();

                StreamWriter sw = new StreamWriter(filePath);
                sw.Write(MusicVolume + ":" + MusicManager.Instance.MusicVolume + " " + AudioVolume + ":" + MusicManager.Instance.AudioVolume + " " + FavoriteId + ":" + DefaultModelId);
                sw.Close();

                GameData.Instance.DisplayModelId = DefaultModelId;
            }
            else
            {

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] readB64 = new byte[fs.Length];
                int n = fs.Read(readB64, 0, (int)fs.Length);
                fs.Close();
                fs.Dispose();

                // Decodes the whole file at once with the platform default encoding. It then
                // splits on spaces into pairs and splits each pair on its colon; unrecognised keys
                // are skipped.
                string str = Encoding.Default.GetString(readB64);
                string[] strs = str.Split(' ');
                for (int i = 0; i < strs.Length; i++)
                {
                    string[] vals = strs[i].Split(':');
                    if (vals[0].Equals(MusicVolume))
                    {
                        MusicManager.Instance.SetMusicVolume(float.Parse(vals[1]));

                    }
                    else if (vals[0].Equals(AudioVolume))
                    {
                        MusicManager.Instance.SetAudioVolume(float.Parse(vals[1]));


                    }
                    else if (vals[0].Equals(FavoriteId))
                    {
                        GameData.Instance.DisplayModelId = int.Parse(vals[1]);
                    }
                }
                // A file without a Favorite key still gets a model id, while missing volume keys
                // leave the current volumes unchanged.
                if (!str.Contains(FavoriteId))
                {
                    GameData.Instance.DisplayModelId = DefaultModelId;
                }
            }
        }
    }
}
