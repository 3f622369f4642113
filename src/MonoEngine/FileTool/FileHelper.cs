using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace MonoEngine.FileTool
{
    public static class FileHelper
    {
        /// <summary>
        /// Frame time spent unpacking before the coroutine yields.
        /// </summary>
        private const long FrameBudgetMs = 10;

        /// <summary>
        /// Unpacks the zip archive at zipPath into destDir, keeping its folders and overwriting
        /// files already there, a few entries per frame. progress, when given, gets the number of
        /// entries done, their total and the name of the last one; onComplete runs once all are
        /// written.
        /// </summary>
        public static IEnumerator GZipDecompressAsyn(string zipPath, string destDir, Action<long, long, string> progress, Action onComplete)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipPath))
            {
                long total = archive.Entries.Count;
                long done = 0;
                Stopwatch watch = Stopwatch.StartNew();
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(destDir, entry.FullName);
                    // Entries whose name ends with a slash are folders.
                    if (entry.Name.Length == 0)
                    {
                        Directory.CreateDirectory(target);
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                    done++;
                    if (progress != null)
                    {
                        progress(done, total, entry.FullName);
                    }
                    if (watch.ElapsedMilliseconds >= FrameBudgetMs)
                    {
                        yield return null;
                        watch.Restart();
                    }
                }
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
