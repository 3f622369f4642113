using System;
using System.IO;
using CellWar;
using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// The boot resource step, run as states of fsmManager (AppSetting updates it every frame):
    /// wait for the loading screen, unpack the shipped bundle archives when AppSetting asks for
    /// it, then raise OnEndAction once.
    /// </summary>
    public class VersionManager : Singleton<VersionManager>
    {
        /// <summary>
        /// Progress of the current stage: done, total and a description.
        /// </summary>
        public Action<long, long, string> desAction;

        public event Action OnEndAction;

        public FSMManager fsmManager = new FSMManager();

        /// <summary>
        /// The loading screen shows one stage: the unpacking.
        /// </summary>
        public const int StageCount = 1;

        /// <summary>
        /// streamingAssets/AssetBundleZip/platform/: the bundle archives shipped with the game.
        /// </summary>
        public string ZipPath
        {
            get { return Application.streamingAssetsPath + "/AssetBundleZip/" + AppSetting.Instance.platform + "/"; }
        }

        /// <summary>
        /// persistentDataPath/AssetBundleDes/: where the archives unpack and bundles load from.
        /// </summary>
        public string DesPath
        {
            get { return Application.persistentDataPath + "/" + AssetPath.ABDesPath; }
        }

        public void Start()
        {
            fsmManager.AddState<VersionWaitViewState>();
            fsmManager.AddState<VersionUnpackState>();
            fsmManager.AddState<VersionEndState>();
            fsmManager.StartState<VersionWaitViewState>();
        }

        public void Progress(long cur, long total, string des)
        {
            if (desAction != null)
            {
                desAction(cur, total, des);
            }
        }

        /// <summary>
        /// Raises OnEndAction and drops its handlers, so they run once.
        /// </summary>
        public void End()
        {
            Action end = OnEndAction;
            OnEndAction = null;
            if (end != null)
            {
                end();
            }
        }
    }

    /// <summary>
    /// Waits until the loading screen is up, so the stage count reaches its view, or until it is
    /// known that none will come (its archive is missing).
    /// </summary>
    public class VersionWaitViewState : FSMBase
    {
        public override void OnEnter()
        {
        }

        public override void OnUpdate()
        {
            VersionManager version = Singleton<VersionManager>.Instance;
            if (GameObject.Find("LoadAssetsView") == null && File.Exists(version.ZipPath + "loadassets.zip"))
            {
                return;
            }
            Singleton<LoadAssetsSignal>.Instance.InitProgress.Dispatch(string.Empty, VersionManager.StageCount);
            version.fsmManager.ChangeState<VersionUnpackState>();
        }

        public override void OnLeave()
        {
        }
    }

    /// <summary>
    /// Unpacks every archive in ZipPath into DesPath, one after another, when AppSetting's
    /// InitResZip asks for it: on the first start (no platform manifest unpacked yet) or every
    /// start with OpenUpdate. Progress counts archives.
    /// </summary>
    public class VersionUnpackState : FSMBase
    {
        private string[] m_archives;
        private int m_done;
        private bool m_busy;

        public override void OnEnter()
        {
            VersionManager version = Singleton<VersionManager>.Instance;
            AppSetting app = AppSetting.Instance;
            string manifest = version.DesPath + app.platform;
            bool unpacked = File.Exists(manifest) || Directory.Exists(manifest);
            m_archives = new string[0];
            if (app.InitResZip && (app.OpenUpdate || !unpacked) && Directory.Exists(version.ZipPath))
            {
                m_archives = Directory.GetFiles(version.ZipPath, "*.zip");
                Array.Sort(m_archives, StringComparer.Ordinal);
                Directory.CreateDirectory(version.DesPath);
            }
            m_done = 0;
            m_busy = false;
        }

        public override void OnUpdate()
        {
            VersionManager version = Singleton<VersionManager>.Instance;
            if (m_busy)
            {
                return;
            }
            if (m_done >= m_archives.Length)
            {
                // With nothing to unpack the stage is reported done at once.
                if (m_archives.Length == 0)
                {
                    version.Progress(1, 1, string.Empty);
                }
                version.fsmManager.ChangeState<VersionEndState>();
                return;
            }
            string archive = m_archives[m_done];
            m_busy = true;
            AppSetting.Instance.StartCoroutine(MonoEngine.FileTool.FileHelper.GZipDecompressAsyn(archive, version.DesPath, null, () =>
            {
                m_done++;
                m_busy = false;
                version.Progress(m_done, m_archives.Length, Path.GetFileName(archive));
            }));
        }

        public override void OnLeave()
        {
        }
    }

    /// <summary>
    /// Ends the boot step; the state then stays idle.
    /// </summary>
    public class VersionEndState : FSMBase
    {
        public override void OnEnter()
        {
            Singleton<VersionManager>.Instance.End();
        }

        public override void OnUpdate()
        {
        }

        public override void OnLeave()
        {
        }
    }
}
