// Stand-in for Plugin.FilePicker: off a device the file picker is the host stand-in, which puts the
// path of the file the user picks next in CrossFilePicker.NextFilePath. No path (null) means the user
// cancelled.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        /// <summary>Set by the host: the file the next pick returns (used once); null cancels.</summary>
        public static string NextFilePath;

        public static IFilePicker Current { get; } = new FilePickerImplementation();
    }

    class FilePickerImplementation : IFilePicker
    {
        /// <summary>The host's file (clearing it), or null when there is none; the types are not checked.</summary>
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = Interlocked.Exchange(ref CrossFilePicker.NextFilePath, null);
            return Task.FromResult(path == null ? null : new FileData(path, Path.GetFileName(path), () => File.OpenRead(path)));
        }
    }
}

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public class FileData
    {
        readonly Func<Stream> streamGetter;

        public FileData(string filePath, string fileName, Func<Stream> streamGetter)
        {
            FilePath = filePath;
            FileName = fileName;
            this.streamGetter = streamGetter;
        }

        public string FilePath { get; set; }
        public string FileName { get; set; }

        /// <summary>The file's whole content, read from a new stream on each call.</summary>
        public byte[] DataArray
        {
            get
            {
                using (var stream = GetStream())
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }

        public Stream GetStream() => streamGetter();
    }
}
