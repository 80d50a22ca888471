/*
 * Checks the local SQLite schema and the model labels that depend on the language pack. The first
 * test waits until SQLiteDatabase reports its tables created. It then uses reflection to find
 * every [Table] name in the model assembly, checks that each table exists, and round-trips rows
 * through two tables. The second test loads a small pack and checks which model properties show
 * pack labels and which fall back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DatabaseServices;
using SQLite;
using TransApp.Base.Enums;
using TransApp.DataManager.LocalDB;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.TripDetail;
using Xunit;

namespace TransApp.Tests
{
    [Collection("Device state")]
    public class AppModelTests
    {
        [Fact]
        public async Task EveryLocalTableIsCreatedAndKeepsItsRows()
        {
            // A new folder is chosen before the database service is created, so rows from other
            // runs cannot satisfy the checks.
            Environment.SetEnvironmentVariable("TRANSAPP_DATA_DIR", Path.Combine(Path.GetTempPath(), "TransApp.AppModelTests." + Guid.NewGuid().ToString("N")));
            var database = new SqliteDatabaseService();

            await new SQLiteDatabase(database).TablesCreated;

            // Looks only at attributes declared directly on each type (inherit false); types
            // without a [Table] name give null and are dropped.
            var tables = typeof(CurrentStopTable).Assembly.GetTypes()
                .Select(t => t.GetCustomAttributes(typeof(TableAttribute), false).Cast<TableAttribute>().FirstOrDefault()?.Name)
                .Where(name => name != null);
            foreach (var table in tables)
            {
                // The table name is passed as the assert message, so a failure names the missing
                // table.
                Assert.True(await database.IsTableExists(table), table);
            }

            await database.InsertAsync(new CurrentStopTable { EntityID = "L1", StopID = "S2", StopSeq = 2, StopStatus = "Drop Pending", OnDutyState = "Current" });
            await database.InsertAsync(new AttachmentsTable { EntityCode = "S2", EntityType = AttachmentEntityType.STOP, Category = AttachmentCategory.POD_IMG, FileBytes = new byte[] { 1, 2, 3 } });

            var stop = Assert.Single(await database.GetAllAsync<CurrentStopTable>());
            // Comparing as a tuple checks all five stored columns in one assertion.
            Assert.Equal(("L1", "S2", 2, "Drop Pending", "Current"), (stop.EntityID, stop.StopID, stop.StopSeq, stop.StopStatus, stop.OnDutyState));
            // The stop row was written to CurrentStopTable only, so the completed-stops table must
            // stay empty.
            Assert.Empty(await database.GetAllAsync<CompletedStopTable>());
            var attachment = Assert.Single(await database.GetAllAsync<AttachmentsTable>());
            Assert.Equal((AttachmentEntityType.STOP, AttachmentCategory.POD_IMG), (attachment.EntityType, attachment.Category));
            // xUnit compares the arrays element by element, so the blob must come back byte for
            // byte.
            Assert.Equal(new byte[] { 1, 2, 3 }, attachment.FileBytes);
        }

        [Fact]
        public void ChargeNamesAndDeclineReasonsShowTheLanguagePackLabel()
        {
            TransportResource.UpdateResources(new Dictionary<string, string> { ["Tendered_Gross"] = "Brutto", ["LATE"] = "Zu spät" });

            // A charge named "Gross" is looked up under the pack key "Tendered_Gross"; "Fuel" has
            // no such entry and keeps its own name.
            Assert.Equal("Brutto", new ItemModel { Name = "Gross" }.Name);
            Assert.Equal("Fuel", new ItemModel { Name = "Fuel" }.Name);
            Assert.Equal("Zu spät", new DeclineReasonCodes { Code = "LATE", Description = "Too late" }.TranslatedDescription);
            // "NODRV" is not in the pack, so the description "No driver" is shown rather than the
            // code.
            Assert.Equal("No driver", new DeclineReasonCodes { Code = "NODRV", Description = "No driver" }.TranslatedDescription);

            // Clears the pack so later tests start with no labels loaded; it also shows that null
            // is accepted.
            TransportResource.UpdateResources(null);
        }
    }
}
