/*
 * Takes or picks a photo, each returning a string, or picks a file as FileData.
 */
using Plugin.FilePicker.Abstractions;
using System.Threading.Tasks;

namespace TransApp.Services.Interfaces
{
    public interface IMediaHelperService
    {
        Task<string> TakePhotoAsync();
        Task<string> PickPhotoAsync();
        Task<FileData> PickFilesAsync();
    }
}
