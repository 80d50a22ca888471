/*
 * Attachment service: lists the attachments for an entity ID and type, deletes a chosen list of
 * them, and uploads new ones, reporting upload success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Model.TripDetail;
using TransApp.Base;

namespace TransApp.Services.Interfaces
{
    public interface IEntityAttachmentService
    {
        Task<List<AttachmentDocumentModel>> GetAttachmentsList(string entityId, string entityType);
        Task DeleteSelectedAttachments(List<AttachmentDocumentModel> AttachmentsList);
        Task<bool> UploadEntityAttachments(List<BaseEntityAttachmentModel> AttachmentsList);
    }
}
