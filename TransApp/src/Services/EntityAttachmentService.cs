using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Model.TripDetail;
using TransApp.Services.Interfaces;

namespace TransApp.Services
{
    /// <summary>
    /// The attachments of a load, trip, stop or shipment, through the data access classes.
    /// </summary>
    public class EntityAttachmentService : IEntityAttachmentService
    {
        private readonly IHomePageDataAccess _homePageDataAccess;
        private readonly IUserProfileDataAccess _userProfileDataAccess;

        public EntityAttachmentService(IHomePageDataAccess homePageDataAccess, IUserProfileDataAccess userProfileDataAccess)
        {
            _homePageDataAccess = homePageDataAccess;
            _userProfileDataAccess = userProfileDataAccess;
        }

        public Task<List<AttachmentDocumentModel>> GetAttachmentsList(string entityId, string entityType)
        {
            return _homePageDataAccess.GetEntityAttachments(entityId, entityType);
        }

        /// <summary>
        /// Deletes the checked attachments of the list in one call; nothing is sent when none is
        /// checked.
        /// </summary>
        public async Task DeleteSelectedAttachments(List<AttachmentDocumentModel> AttachmentsList)
        {
            var selectedIds = AttachmentsList?.Where(x => x.IsChecked).Select(x => x.DocId).ToList();
            if (selectedIds?.Count > 0)
            {
                await _homePageDataAccess.DeleteEntityAttachments(selectedIds);
            }
        }

        public Task<bool> UploadEntityAttachments(List<BaseEntityAttachmentModel> AttachmentsList)
        {
            return _userProfileDataAccess.UploadEntityAttachments(AttachmentsList);
        }
    }
}
