/*
 * Holds a version record with an MD5 string, plus static locations for streaming assets inside an
 * Android APK, a server and persistent storage; ResourcesManager declares only an empty
 * constructor.
 */
using UnityEngine;

namespace BelriLix
{
    public class ResVersion
    {
        public string md5 = string.Empty;
    }

    public class SourcePath
    {

        public static string StreamingAssetsPath = "jar:file://" + Application.dataPath + "!/assets/";
        public static string ServerPath = "http://127.0.0.1/Demo1";

        public static string ResPersistentPath = Application.persistentDataPath + "/Resource/";
    }

    public class ResourcesManager
    {
       
        public ResourcesManager() { }

    }
}
