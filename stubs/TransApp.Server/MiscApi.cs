// Stand-in for the transport server's notifications (notification/*), attachments and profile
// pictures (attachment/*) and the web-view cookies at the API root.
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public static class MiscApi
    {
        static string UserName(HttpContext c) => (string)AuthApi.Session(c).User["UserName"];

        static IEnumerable<JsonObject> Notifications(HttpContext c, Store store) =>
            store.List("Notifications").Where(n => (string)n["userId"] == UserName(c));

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("", (HttpContext c) => Json.Ok(new JsonArray(new JsonObject
            {
                ["Name"] = "session",
                ["Value"] = AuthApi.Session(c).AccessToken,
                ["Path"] = "/",
                ["Domain"] = c.Request.Host.Host
            })));

            // Auto geo data: the position rides in the query (?/api=AutoGeo&LoadID|TripID=..&Driver=..&CurrentLatitude=..);
            // it is kept with its load or trip and printed on the console.
            api.MapPost("", (HttpContext c, Store store) =>
            {
                var id = c.Request.Query["LoadID"].FirstOrDefault() ?? c.Request.Query["TripID"].FirstOrDefault();
                if (store.Entity(id) == null)
                {
                    return Results.Text(DriverApi.Reply("Unknown entity").ToJsonString(), "application/json", statusCode: 404);
                }
                var point = new JsonObject(Store.NodeOptions);
                foreach (var q in c.Request.Query)
                {
                    point[q.Key] = q.Value.ToString();
                }
                point["entityID"] = id;
                point["driverCode"] = DriverApi.Code(c);
                store.Positions.Add(point);
                Console.WriteLine($"Position of {id} from {point.Str("driverCode")}: {point.Str("CurrentLatitude")} {point.Str("CurrentLongitude")} at {point.Str("CurrentLocTime")}");
                return Json.Ok(true);
            });

            api.MapGet("notification/getCurrentCount", (HttpContext c, Store store) =>
                Json.Ok(new JsonObject { ["count"] = Notifications(c, store).Count(n => !(bool)n["readStatus"]).ToString() }));

            api.MapGet("notification/getNotificationList", (HttpContext c, Store store) =>
            {
                var list = Notifications(c, store).OrderByDescending(n => (string)n["timeStamp"]).ToList();
                return Json.Ok(new JsonObject
                {
                    ["alerts"] = Store.Array(list.Where(n => (bool)n["isAlert"])),
                    ["notifications"] = Store.Array(list.Where(n => !(bool)n["isAlert"]))
                });
            });

            api.MapPost("notification/updateNotification", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var note = Notifications(c, store).FirstOrDefault(n => n["id"].ToString() == body.Str("id"));
                if (note == null)
                {
                    return Results.Text(DriverApi.Reply("Unknown notification").ToJsonString(), "application/json", statusCode: 404);
                }
                note["readStatus"] = body.Bool("readStatus");
                return Json.Ok(DriverApi.Reply("SUCCESS"));
            });

            api.MapGet("notification/getEntityStatus", (string entityType, string entityId, HttpContext c, Store store) =>
            {
                var entity = store.Entity(entityId);
                if (entity == null)
                {
                    return Results.Text(DriverApi.Reply("Unknown entity").ToJsonString(), "application/json", statusCode: 404);
                }
                return Json.Ok(new JsonObject
                {
                    ["operationalStatus"] = (string)entity["CurrentOperationalStatus"],
                    ["derivedType"] = (string)entity["navigationalStatus"],
                    ["userType"] = (string)AuthApi.Session(c).User["UserType"],
                    ["driverAssignmentStatus"] = (string)entity["status"]
                });
            });

            api.MapPost("attachment/getEntityAttachment", (string entityCode, string entityType, Store store) =>
                Json.Ok(new JsonArray(store.Attachments.Where(a => (string)a["EntityCode"] == entityCode && string.Equals(Kind((string)a["EntityType"]), Kind(entityType), StringComparison.OrdinalIgnoreCase))
                    .Select(a => (JsonNode)new JsonObject
                    {
                        ["Id"] = (string)a["Id"],
                        ["CreatedBy"] = (string)a["CreatedBy"],
                        ["CreatedDate"] = (string)a["CreatedDate"],
                        ["Name"] = (string)a["Name"],
                        ["FileType"] = (string)a["FileType"],
                        ["Category"] = (string)a["Category"]
                    }).ToArray())));

            api.MapPost("attachment/uploadEntityAttachment", async (HttpContext c, Store store) =>
            {
                var added = await Upload(c, store);
                return added ? Json.Ok(true) : Results.Text("false", "application/json", statusCode: 400);
            });

            api.MapPost("attachment/deleteEntityAttachment", (HttpContext c, Store store) =>
            {
                var ids = c.Request.Query["attachIds"].ToHashSet();
                var removed = store.Attachments.RemoveAll(a => ids.Contains((string)a["Id"]) && (string)a["CreatedBy"] == UserName(c));
                return removed == 0 ? Results.Text(DriverApi.Reply("Nothing deleted").ToJsonString(), "application/json", statusCode: 404) : Json.Ok(DriverApi.Reply("SUCCESS"));
            });

            api.MapGet("attachment/getAttachmentContent", (string fileId, Store store) =>
            {
                var file = store.Attachments.FirstOrDefault(a => (string)a["Id"] == fileId);
                return file == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String((string)file["Content"]), "application/octet-stream", (string)file["Name"]);
            });

            api.MapPost("attachment/getUserPic", async (HttpContext c, Store store) =>
            {
                // BaseRequestModel {userId}: a driver code or user name asks for that user's picture.
                var asked = (await Json.Body(c.Request)).Str("userId");
                return Picture(store, (string)(store.UserByCode(asked) ?? store.UserByName(asked))?["UserName"] ?? UserName(c));
            });
            api.MapGet("attachment/getUserPic", (HttpContext c, Store store) =>
            {
                var code = c.Request.Query.Select(q => q.Value.ToString()).FirstOrDefault() ?? "";
                var user = store.UserByCode(code) ?? store.UserByName(code);
                return Picture(store, (string)user?["UserName"] ?? code);
            });
            api.MapGet("attachment/getUserPic/{code}", (string code, Store store) => Picture(store, (string)(store.UserByCode(code) ?? store.UserByName(code))?["UserName"] ?? code));

            api.MapPost("attachment/uploadUserPic", async (HttpContext c, Store store) =>
            {
                byte[] bytes;
                if (c.Request.ContentType?.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) == true)
                {
                    var form = await c.Request.ReadFormAsync();
                    using var memory = new MemoryStream();
                    if (form.Files.Count == 0)
                    {
                        return Json.Ok(false);
                    }
                    await form.Files[0].CopyToAsync(memory);
                    bytes = memory.ToArray();
                }
                else
                {
                    using var memory = new MemoryStream();
                    await c.Request.Body.CopyToAsync(memory);
                    bytes = memory.ToArray();
                }
                if (bytes.Length == 0)
                {
                    return Json.Ok(false);
                }
                store.Pictures[UserName(c)] = bytes;
                return Json.Ok(true);
            });

            api.MapPost("attachment/deleteUserProfilePic", (HttpContext c, Store store) => Json.Ok(store.Pictures.Remove(UserName(c))));
        }

        /// <summary>A shipment's files sent from the processing stop (PROESSINGSTOP_SHIPMENT) are the shipment's files.</summary>
        static string Kind(string entityType) => entityType == "PROESSINGSTOP_SHIPMENT" ? "SHIPMENT" : entityType;

        static IResult Picture(Store store, string user) =>
            store.Pictures.TryGetValue(user, out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound();

        /// <summary>
        /// Takes a multipart form (each file part with the fields EntityType, EntityCode, Category,
        /// FileType beside it) or a JSON list of {File (base64), Name, FileType, Category, EntityType, EntityCode}.
        /// </summary>
        static async Task<bool> Upload(HttpContext c, Store store)
        {
            var items = new List<(JsonObject Fields, byte[] Bytes, string Name)>();
            if (c.Request.ContentType?.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) == true)
            {
                var form = await c.Request.ReadFormAsync();
                var fields = new JsonObject(Store.NodeOptions);
                foreach (var f in form)
                {
                    fields[f.Key] = f.Value.ToString();
                }
                foreach (var file in form.Files)
                {
                    using var memory = new MemoryStream();
                    await file.CopyToAsync(memory);
                    items.Add((fields, memory.ToArray(), file.FileName));
                }
            }
            else
            {
                var body = await Json.Body(c.Request);
                var list = (body["items"] as JsonArray)?.Select(i => i.AsObject()) ?? new[] { body };
                foreach (var item in list)
                {
                    var content = item.Str("File") ?? item.Str("Content");
                    items.Add((item, string.IsNullOrEmpty(content) ? System.Array.Empty<byte>() : Convert.FromBase64String(content), item.Str("Name") ?? item.Str("FileName")));
                }
            }
            if (items.Count == 0 || items.Any(i => i.Bytes.Length == 0 || store.Entity(i.Fields.Str("EntityCode")) == null && store.Stop(i.Fields.Str("EntityCode")).Stop == null
                && !store.Entities.Any(e => e["Shipments"].AsArray().Any(s => (string)s["ShipmentId"] == i.Fields.Str("EntityCode")))))
            {
                return false;
            }
            foreach (var (fields, bytes, name) in items)
            {
                var id = "F" + store.NextId++;
                store.Attachments.Add(new JsonObject
                {
                    ["Id"] = id,
                    ["EntityCode"] = fields.Str("EntityCode"),
                    ["EntityType"] = fields.Str("EntityType"),
                    ["Category"] = fields.Str("Category"),
                    ["FileType"] = fields.Str("FileType"),
                    ["Name"] = name ?? id,
                    ["CreatedBy"] = UserName(c),
                    ["CreatedDate"] = Json.Iso(fields.Str("intiatedDate")) ?? DateTime.UtcNow.ToString("s"),
                    ["Content"] = Convert.ToBase64String(bytes)
                });
                if (fields.Str("Category") == "SIGN")
                {
                    StopApi.Authenticated(store, fields.Str("EntityCode"));
                }
            }
            return true;
        }
    }
}
