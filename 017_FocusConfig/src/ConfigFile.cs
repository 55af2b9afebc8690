/*
 * Caches one XML-serialized settings object per file and reloads it when the file's UTC last-write
 * time or length differs from the values recorded at the last load. Get, Save and Reset share one
 * lock, so a reload, a save and a cache drop never interleave on the same instance. Save and Reset
 * clear the cached object so the next Get reads the file again.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Focus.Config
{
    /// <summary>
    /// 配置文件的读写与缓存：用XmlSerializer读写config目录下的XML文件。
    /// 缓存的对象在文件的修改时间或长度变化时重新读取，所以保存后的文件在下一次读取时生效，
    /// 不依赖外部缓存的清除。
    /// </summary>
    /// <typeparam name="T">配置信息类</typeparam>
    internal class ConfigFile<T> where T : class
    {
        private readonly Func<string> getPath;
        private readonly object lockHelper = new object();
        /// <summary>
        /// Resolved once through FilePath and then kept for the life of the instance.
        /// </summary>
        private string path;
        private T info;
        private DateTime lastWriteTime;
        private long length;

        /// <param name="getPath">返回配置文件物理路径的方法（首次使用时调用一次）</param>
        internal ConfigFile(Func<string> getPath)
        {
            this.getPath = getPath;
        }

        /// <summary>
        /// 配置文件的物理路径。
        /// </summary>
        internal string FilePath
        {
            get
            {
                if (path == null)
                    path = getPath();
                return path;
            }
        }

        /// <summary>
        /// 返回缓存的配置，文件有变化时重新读取。
        /// </summary>
        internal T Get()
        {
            string file = FilePath;
            FileInfo fi = new FileInfo(file);
            lock (lockHelper)
            {
                // A missing file forces Load, which throws FileNotFoundException before the
                // assignment, so the previously cached object stays in place.
                if (info == null || !fi.Exists || fi.LastWriteTimeUtc != lastWriteTime || fi.Length != length)
                {
                    info = Load(file);
                    // Refresh rereads the metadata after loading, so the recorded time and length
                    // belong to the version just read.
                    fi.Refresh();
                    lastWriteTime = fi.LastWriteTimeUtc;
                    length = fi.Length;
                }
                return info;
            }
        }

        /// <summary>
        /// 保存配置到配置文件并丢弃缓存。
        /// </summary>
        internal void Save(T config)
        {
            lock (lockHelper)
            {
                Save(config, FilePath);
                // Cleared rather than set to config, so the next Get reloads the file and records
                // the new time and length.
                info = null;
            }
        }

        /// <summary>
        /// 丢弃缓存，下次读取时重新读文件。
        /// </summary>
        internal void Reset()
        {
            lock (lockHelper)
            {
                info = null;
            }
        }

        /// <summary>
        /// 从XML文件反序列化配置。文件不存在时抛出FileNotFoundException。
        /// </summary>
        internal static T Load(string file)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException("找不到配置文件：" + file, file);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // FileShare.ReadWrite lets the read go ahead while another process has the file open
            // for writing.
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return (T)serializer.Deserialize(fs);
            }
        }

        /// <summary>
        /// 把配置序列化为XML（UTF-8、缩进）写入文件。先在内存中序列化，成功后再写文件，避免写坏原文件。
        /// </summary>
        internal static void Save(T config, string file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // UTF8Encoding(false) writes no byte-order mark.
            settings.Encoding = new UTF8Encoding(false);
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {
                    serializer.Serialize(writer, config);
                }
                string dir = Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                File.WriteAllBytes(file, ms.ToArray());
            }
        }
    }
}
