/*
 * Reads queued attachment rows from the local database so callers can upload them and then clear
 * the table. GetIfAnyOfflineAttachmentsToUpload goes through GetAttachmentsFromDB, and
 * DeleteAttachmentsFromDB deletes every row of the attachments table.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;

namespace TransApp.Helper
{
    public static class OfflineUploaderHelper
    {
        public static IUserProfileDataAccess _userProfileDataAcess { get; set; }

        public static async Task<IList<AttachmentsTable>> GetIfAnyOfflineAttachmentsToUpload()
        {
            var attachments = await GetAttachmentsFromDB();
            // Both a null and an empty result become null, so callers only need a null check.
            if (attachments != null && attachments.Any())
            {
                return attachments;
            }
            return null;
        }

        private static async Task<IList<AttachmentsTable>> GetAttachmentsFromDB()
        {
            return await App.DbService?.GetAllAsync<AttachmentsTable>();
        }

        public static async Task DeleteAttachmentsFromDB(IList<AttachmentsTable> list)
        {
            try
            {
                await App.DbService?.DeleteAllAsync<AttachmentsTable>();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers cannot tell whether the
                // delete succeeded.
                IocHelper.Resolve<ILogWriter>().WriteError(ex, true, "DeleteAttachmentsFromDB");
            }
        }
    }
}
