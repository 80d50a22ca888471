// Stand-in for the transport server's stop work: stop details and tasks (stop/*), proof of delivery
// codes, shipments, ETA, general events and tracking, delivery codes (otp/*) and dock commitments.
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public static class StopApi
    {
        static IResult Fail(string message, int status = 400) =>
            Results.Text(DriverApi.Reply(message).ToJsonString(), "application/json", statusCode: status);

        static string Query(HttpContext c, string name) =>
            c.Request.Query.FirstOrDefault(q => string.Equals(q.Key, name, StringComparison.OrdinalIgnoreCase)).Value.FirstOrDefault();

        /// <summary>
        /// Marks one task of the stop done; only a stop that is being processed has tasks. Refusals as the app reads them:
        /// 417 when the driver's duty is gone, 409 when the task was done already.
        /// </summary>
        static async Task<IResult> DoTask(HttpContext c, Store store, Func<JsonObject, string> task)
        {
            var body = await Json.Body(c.Request);
            var stop = store.Stop(body.Str("stopID")).Stop;
            if ((string)AuthApi.Session(c).User["UserType"] != "Driver")
            {
                return stop == null ? Fail("Unknown stop", 404) : Office(store, stop, task(stop));
            }
            if (DriverApi.DutyOf(store, DriverApi.Code(c)) == null)
            {
                return Fail(DriverApi.DutyGone, 417);
            }
            if (stop?["TaskStatus"] is not JsonObject tasks)
            {
                return Fail("The stop is not being processed.");
            }
            var name = task(stop);
            if (Done((string)tasks[name]))
            {
                return Fail(TaskDone, 409);
            }
            tasks[name] = "Completed";
            return Json.Ok(DriverApi.Reply("SUCCESS", DriverApi.TaskView(stop)));
        }

        /// <summary>
        /// A carrier or employee confirms for the driver: check-in confirms the delivery, check-out the pickup (with
        /// the steps before them). The stop is completed once the four tasks the office sees are done or not needed.
        /// </summary>
        static IResult Office(Store store, JsonObject stop, string name)
        {
            var tasks = (stop["TaskStatus"] ??= DriverApi.NewTasks(store, stop)).AsObject();
            var side = name == "CheckIn" ? new[] { "CheckIn", "StartDelivery", "CompleteDrop" } : new[] { "CheckIn", "CheckOut", "StartPickup", "CompletePick" };
            if (side.All(n => (string)tasks[n] != "Pending"))
            {
                return Fail(TaskDone, 409);
            }
            foreach (var n in side.Where(n => (string)tasks[n] == "Pending"))
            {
                tasks[n] = External;
            }
            OfficeDone(stop);
            return Json.Ok(DriverApi.Reply("SUCCESS", DriverApi.TaskView(stop)));
        }

        static void OfficeDone(JsonObject stop)
        {
            if (new[] { "ProofProcessing", "CompletePick", "CompleteDrop", "PodStatus" }.All(n => (string)stop["TaskStatus"][n] != "Pending"))
            {
                stop["DisplayStatus"] = "Completed";
            }
        }

        /// <summary>A task the office did for the driver (SummaryViewModel greys it out).</summary>
        const string External = "ExternallyCompleted";

        static bool Done(string state) => state is "Completed" or External;

        /// <summary>The reason the app knows for a task that another device or user did first.</summary>
        const string TaskDone = "This task is already completed";

        /// <summary>The delivery was confirmed (signature or code): the stop's authentication task is done.</summary>
        public static void Authenticated(Store store, string stopId)
        {
            if (store.Stop(stopId).Stop?["TaskStatus"] is JsonObject tasks && (string)tasks["Authentication"] == "Pending")
            {
                tasks["Authentication"] = "Completed";
            }
        }

        /// <summary>
        /// The stop's tasks as carriers and employees read them: {TaskName, IsComplete} for each task name the app
        /// knows. A stop not yet processed has its tasks open; a completed one without a record has those that apply done.
        /// </summary>
        static JsonArray TaskList(Store store, JsonObject stop)
        {
            var tasks = stop["TaskStatus"] as JsonObject ?? DriverApi.NewTasks(store, stop);
            var completed = (string)stop["DisplayStatus"] == "Completed";
            return new JsonArray(new[] { "ProofProcessing", "CompletePick", "CompleteDrop", "PodStatus" }.Select(n => (JsonNode)new JsonObject
            {
                ["TaskName"] = n,
                ["IsComplete"] = Done((string)tasks[n]) || completed && (string)tasks[n] != "NA"
            }).ToArray());
        }

        static bool IsPick(JsonObject stop) => ((string)stop["StopType"]).StartsWith("Pick");

        /// <summary>"Computed" (booked), "Required and not Computed" (the stop's location has docks) or "Not Applicable".</summary>
        public static string DockStatus(Store store, JsonObject stop) =>
            store.List("DockCommitments").Any(d => (string)d["StopID"] == (string)stop["StopID"]) ? "Computed"
            : store.List("Docks").Any(d => (string)d["LocationID"] == (string)stop["locationID"]) ? "Required and not Computed" : "Not Applicable";

        public static JsonObject DockDetails(Store store, JsonObject dock)
        {
            var details = (JsonObject)Store.Copy(dock);
            details["DockCommitmentStartDateTime"] = (string)dock["StartDate"];
            details["DockCommitmentEndDateTime"] = (string)dock["EndDate"];
            details["DockCommitmentDurationInHours"] = (DateTime.Parse((string)dock["EndDate"]) - DateTime.Parse((string)dock["StartDate"])).TotalHours.ToString();
            details["DockDescription"] = (string)store.List("Docks").FirstOrDefault(d => (string)d["DockID"] == (string)dock["DockID"])?["DockDescription"];
            return details;
        }

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("stop/getStopDetails/{id}", (string id, Store store) =>
            {
                var (entity, stop) = store.Stop(id);
                return stop == null ? Fail("Unknown stop", 404)
                    : Json.Ok(DriverApi.View(store, entity)["Stops"].AsArray().First(s => (string)s["StopID"] == id).DeepClone());
            });

            api.MapPost("stop/stopCheckin", (HttpContext c, Store store) => DoTask(c, store, s => "CheckIn"));
            api.MapPost("stop/stopCheckout", (HttpContext c, Store store) => DoTask(c, store, s => "CheckOut"));
            api.MapPost("stop/trailerLoadingUnloadingStart", (HttpContext c, Store store) =>
                DoTask(c, store, s => IsPick(s) ? "StartPickup" : "StartDelivery"));
            api.MapPost("stop/trailerLoadingUnloadingEnd", (HttpContext c, Store store) =>
                DoTask(c, store, s => IsPick(s) ? "CompletePick" : "CompleteDrop"));

            api.MapPost("stop/updatePODStatus", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var (entity, stop) = store.Stop(body.Str("StopID"));
                var office = (string)AuthApi.Session(c).User["UserType"] != "Driver";
                if (office && stop != null)
                {
                    stop["TaskStatus"] ??= DriverApi.NewTasks(store, stop);
                }
                else if (!office && DriverApi.DutyOf(store, DriverApi.Code(c)) == null && !DriverApi.Partial(entity, DriverApi.Code(c)))
                {
                    return Fail(DriverApi.DutyGone, 417);
                }
                if (stop?["TaskStatus"] is not JsonObject tasks)
                {
                    return Fail("The stop is not being processed.");
                }
                if (body.Str("EntityType") == "Stop")
                {
                    if (!store.Seed["ReasonCodes"]["StopPod"].AsArray().Any(r => (string)r["Code"] == body.Str("StopLevelExceptionCode")))
                    {
                        return Fail("Unknown POD code.");
                    }
                    stop["PodCode"] = body.Str("StopLevelExceptionCode");
                }
                foreach (var item in body["ShipmentsList"]?.AsArray().Select(s => s.AsObject()) ?? Enumerable.Empty<JsonObject>())
                {
                    var shipment = entity["Shipments"].AsArray().Select(s => s.AsObject()).FirstOrDefault(s => (string)s["ShipmentId"] == item.Str("ShipmentId"));
                    if (shipment != null)
                    {
                        shipment["Received"] = Store.Copy(item);
                        shipment["ShipmentStatus"] = "Proof of Delivery"; // ShipmentDetailsBaseViewModel: no more edits after it
                    }
                }
                if (!string.IsNullOrEmpty(body.Str("SignedBy")))
                {
                    stop["SignedBy"] = body.Str("SignedBy");
                }
                tasks["PodStatus"] = office ? External : "Completed";
                tasks["ProofProcessing"] = office ? External : "Completed";
                if (office)
                {
                    OfficeDone(stop);
                }
                else if ((string)stop["DisplayStatus"] == "Pending" && tasks.All(t => (string)t.Value != "Pending"))
                {
                    // The driver finished a departed stop's last task (the partially completed work).
                    stop["DisplayStatus"] = "Completed";
                }
                return Json.Ok(DriverApi.Reply("SUCCESS", DriverApi.TaskView(stop)));
            });

            api.MapPost("stop/skipDelivery", (HttpContext c, Store store) =>
            {
                var stop = store.Stop(Query(c, "stopId")).Stop;
                if (stop == null || (string)stop["DisplayStatus"] is not (null or "Upcoming") || !((string)stop["StopType"]).Contains("Drop"))
                {
                    return Fail("Only an upcoming delivery can be skipped.");
                }
                stop["DisplayStatus"] = "Skipped";
                DriverApi.Log(store, store.Stop((string)stop["StopID"]).Entity, "Skipped " + (string)stop["StopName"], stop);
                return Json.Ok(DriverApi.Reply("SUCCESS"));
            });

            api.MapGet("stop/processingStop", (HttpContext c, Store store) =>
            {
                var (entity, stop) = store.Stop(Query(c, "stopID"));
                return stop == null ? Fail("Unknown stop", 404) : Json.Ok(Processing(store, entity, stop));
            });

            foreach (var verb in new[] { "GET", "POST" })
            {
                api.MapMethods("stop/getStopStatus", new[] { verb }, async (HttpContext c, Store store) =>
                {
                    var body = verb == "POST" ? await Json.Body(c.Request) : new JsonObject();
                    var stop = store.Stop(body.Str("StopID") ?? Query(c, "stopID")).Stop;
                    if (stop == null)
                    {
                        return Fail("Unknown stop", 404);
                    }
                    return Json.Ok(new JsonObject
                    {
                        ["Data"] = new JsonObject
                        {
                            ["StopType"] = (string)stop["StopType"],
                            ["TaskStatus"] = TaskList(store, stop),
                            ["TmuStatus"] = (string)stop["DisplayStatus"] == "Completed" ? "Completed" : "Pending"
                        }
                    });
                });
            }

            api.MapGet("load/getStopPODCodes", (Store store) => Json.Ok(Store.Copy(store.Seed["ReasonCodes"]["StopPod"])));
            api.MapGet("load/getShipmentPODCodes", (Store store) => Json.Ok(Store.Copy(store.Seed["ReasonCodes"]["ShipmentPod"])));
            api.MapGet("stop/getUpdateETACodesList", (Store store) => Json.Ok(Store.Copy(store.Seed["ReasonCodes"]["UpdateEta"])));

            api.MapGet("shipment/shipmentDetail", (HttpContext c, Store store) =>
            {
                var id = Query(c, "shipmentID");
                if (id == null)
                {
                    // Only a stop asked: the list of the shipments picked or dropped there.
                    var (owner, stop) = store.Stop(Query(c, "stopId"));
                    return stop == null ? Fail("Unknown stop", 404) : Json.Ok(new JsonArray(owner["Shipments"].AsArray()
                        .Where(s => (string)s["PickStopID"] == (string)stop["StopID"] || (string)s["DropStopID"] == (string)stop["StopID"])
                        .Select(s => Shipment(store, owner, s.AsObject())).ToArray()));
                }
                var entity = store.Entities.FirstOrDefault(e => e["Shipments"].AsArray().Any(s => (string)s["ShipmentId"] == id));
                var shipment = entity?["Shipments"].AsArray().First(s => (string)s["ShipmentId"] == id).AsObject();
                return shipment == null ? Fail("Unknown shipment", 404) : Json.Ok(Shipment(store, entity, shipment));
            });

            api.MapPost("stop/updateStopETA", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var stop = store.Stop(body.Str("StopID")).Stop;
                if (stop == null || Json.Date(body.Str("UpdatedDate")) == null)
                {
                    return Fail("Unknown stop or date.");
                }
                if (!store.Seed["ReasonCodes"]["UpdateEta"].AsArray().Any(r => (string)r["Code"] == body.Str("Reason")))
                {
                    return Fail("Unknown reason code.");
                }
                stop["EstimatedTimeOfArrival"] = Json.Iso(body.Str("UpdatedDate"));
                stop["EtaReason"] = body.Str("Reason");
                return Json.Ok(DriverApi.Reply("SUCCESS"));
            });

            api.MapPost("general/generalEvent", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                if (store.Entity(body.Str("entityID")) == null)
                {
                    return Fail("Unknown entity", 404);
                }
                body["reportedDate"] = Json.Iso(body.Str("intiatedDate")) ?? DateTime.UtcNow.ToString("s");
                store.Events.Add(body);
                return Json.Ok(DriverApi.Reply("SUCCESS"));
            });

            api.MapGet("load/getTrackingDetails", (HttpContext c, Store store) => Tracking(store, Query(c, "loadId") ?? Query(c, "loadID")));
            api.MapGet("trip/getTrackingDetails", (HttpContext c, Store store) => Tracking(store, Query(c, "tripId") ?? Query(c, "tripID")));

            api.MapPost("otp/generate", (HttpContext c, Store store) =>
            {
                var code = System.Security.Cryptography.RandomNumberGenerator.GetInt32(1000, 10000).ToString();
                store.Otps[Query(c, "userId") ?? ""] = code;
                Console.WriteLine($"Delivery code for {Query(c, "userId")}: {code} (to {Query(c, "emailCustomer")} {Query(c, "mobileNumber")})");
                return Json.Ok(DriverApi.Reply("SUCCESS"));
            });

            api.MapPost("otp/verify", (HttpContext c, Store store) =>
            {
                var valid = store.Otps.TryGetValue(Query(c, "userId") ?? "", out var code) && code == Query(c, "otp");
                if (valid)
                {
                    store.Otps.Remove(Query(c, "userId"));
                    // userId: the driver's code (App.UserPersonaData.EntityCode) or user name.
                    var user = store.UserByCode(Query(c, "userId")) ?? store.UserByName(Query(c, "userId"));
                    Authenticated(store, DriverApi.DutyOf(store, (string)user?["EntityCode"] ?? "")?.CurrentStopId);
                }
                return Json.Ok(new JsonObject { ["Info"] = valid ? "valid" : "invalid" });
            });

            MapDock(api);
        }

        /// <summary>The stop as ProcessingStopModel reads it: its shipments by side and its attachments.</summary>
        public static JsonObject Processing(Store store, JsonObject entity, JsonObject stop)
        {
            JsonArray Side(string side) => new JsonArray(DriverApi.Shipments(entity, stop, side).Select((s, i) => Shipment(store, entity, s, i + 1)).ToArray());
            var picks = Side("PickStopID");
            var drops = Side("DropStopID");
            var files = store.Attachments.Where(a => (string)a["EntityCode"] == (string)stop["StopID"]).ToList();
            return new JsonObject
            {
                ["StopID"] = (string)stop["StopID"],
                ["StopStatus"] = DriverApi.Progress(stop).Replace('_', ' '),
                ["PickShipments"] = picks,
                ["DropShipments"] = drops,
                ["IsPickShipmentVisible"] = picks.Count > 0,
                ["IsDropShipmentVisible"] = drops.Count > 0,
                ["IsPickShipmentVisible_ShipmentsPage"] = picks.Count > 0,
                ["IsDropShipmentVisible_ShipmentsPage"] = drops.Count > 0,
                ["PodAttached"] = files.Any(a => ((string)a["Category"])?.StartsWith("POD") == true),
                ["NumOfAttachments"] = files.Count,
                ["ReportedDate"] = DateTime.UtcNow.ToString("s"),
                // The stop's QR code (CustomQRScanPage compares the scan with it) is its id; the entity's reference stands for both sides.
                ["QrReferenceNumberCode"] = "StopID",
                ["QrReferenceNumberValue"] = (string)stop["StopID"],
                ["PickReferenceNumberCode"] = picks.Count > 0 ? (string)entity["RefNumber"]?["ReferenceNumberCode"] : null,
                ["PickReferenceNumberValue"] = picks.Count > 0 ? (string)entity["RefNumber"]?["ReferenceNumberValue"] : null,
                ["DropReferenceNumberCode"] = drops.Count > 0 ? (string)entity["RefNumber"]?["ReferenceNumberCode"] : null,
                ["DropReferenceNumberValue"] = drops.Count > 0 ? (string)entity["RefNumber"]?["ReferenceNumberValue"] : null
            };
        }

        public static JsonNode Shipment(Store store, JsonObject entity, JsonObject shipment, int seq = 1)
        {
            var view = (JsonObject)Store.Copy(shipment);
            view["Seq"] = seq.ToString();
            view["ShipmentStatus"] ??= "Planned";
            // On a trip, the load is the one its pick stop belongs to.
            view["LoadID"] = (string)entity["Stops"].AsArray().FirstOrDefault(t => (string)t["StopID"] == (string)shipment["PickStopID"])?["LoadID"] ?? (string)entity["LoadID"];
            view["NumOfAttachments"] = store.Attachments.Count(a => (string)a["EntityCode"] == (string)shipment["ShipmentId"]);
            view["ReferenceNumbersList"] = new JsonArray(new JsonObject
            {
                ["ReferenceNumberCode"] = "SHIPMENT_NUM",
                ["ReferenceNumberValue"] = (string)shipment["ShipmentNumber"],
                ["ReferenceDesc"] = "Shipment number"
            });
            return view;
        }

        static IResult Tracking(Store store, string id)
        {
            var entity = store.Entity(id);
            if (entity == null)
            {
                return Fail("Unknown entity", 404);
            }
            var carrier = (string)store.List("Users").FirstOrDefault(u => (string)u["EntityCode"] == (string)entity["CarrierCode"])?["CarrierDescription"];
            var statuses = new JsonArray(store.Events.Where(e => e.Str("entityID") == id).Select(e => (JsonNode)new JsonObject
            {
                ["status"] = e.Str("eventText") ?? e.Str("eventCode"),
                ["carrier"] = carrier,
                ["updateDate"] = e.Str("reportedDate") ?? e.Str("updatedDateTime"),
                ["city"] = e.Str("city"),
                ["state"] = e.Str("state"),
                ["latitude"] = e.Str("latitude"),
                ["longitude"] = e.Str("longitude")
            }).ToArray());
            if ((string)entity["EntityType"] == "Load")
            {
                return Json.Ok(new JsonObject { ["loadId"] = id, ["statusList"] = statuses });
            }
            var loads = entity["Stops"].AsArray().Select(s => (string)s["LoadID"]).Where(l => l != null).Distinct();
            return Json.Ok(new JsonObject
            {
                ["tripId"] = id,
                ["loadEvents"] = new JsonArray(loads.Select(l => (JsonNode)new JsonObject { ["loadId"] = l, ["statusList"] = Store.Copy(statuses) }).ToArray())
            });
        }

        static void MapDock(RouteGroupBuilder api)
        {
            JsonArray Commitments(Store store) => store.Seed["DockCommitments"].AsArray();

            api.MapGet("dockCommitment/getDockCommitmentDetails", (HttpContext c, Store store) =>
            {
                var stopId = Query(c, "stopID") ?? Query(c, "stopId");
                var id = Query(c, "dockCommitmentID");
                var dock = Commitments(store).Select(d => d.AsObject()).FirstOrDefault(d => (string)d["StopID"] == stopId || (id != null && (string)d["DockCommitmentID"] == id));
                return dock == null ? Fail("No dock commitment", 404) : Json.Ok(DockDetails(store, dock));
            });

            api.MapMethods("dockCommitment/getDockCommitmentSlots", new[] { "GET", "POST" }, async (HttpContext c, Store store) =>
            {
                var body = c.Request.Method == "POST" ? await Json.Body(c.Request) : new JsonObject();
                string Field(string n) => body.Str(n) ?? Query(c, n);
                var stop = store.Stop(Field("stopId")).Stop;
                if (stop == null || Json.Date(Field("startDate")) is not DateTime wanted)
                {
                    return Fail("Unknown stop or date.");
                }
                // duration: minutes (the app's slider).
                var hours = double.TryParse(Field("duration"), System.Globalization.CultureInfo.InvariantCulture, out var m) && m > 0 ? m / 60 : 1;
                var exact = new JsonArray();
                var close = new JsonArray();
                foreach (var dock in store.List("Docks").Where(d => (string)d["LocationID"] == (string)stop["locationID"]))
                {
                    for (var start = wanted.Date.AddHours((int)dock["OpenHour"]); start.AddHours(hours) <= wanted.Date.AddHours((int)dock["CloseHour"]); start = start.AddHours(1))
                    {
                        var end = start.AddHours(hours);
                        // The stop's own commitment (being rebooked) does not block its slot.
                        var taken = Commitments(store).Any(d => (string)d["DockID"] == (string)dock["DockID"] && (string)d["StopID"] != (string)stop["StopID"]
                            && DateTime.Parse((string)d["StartDate"]) < end && DateTime.Parse((string)d["EndDate"]) > start);
                        if (taken || Math.Abs((start - wanted).TotalHours) > 3)
                        {
                            continue;
                        }
                        var slot = new JsonObject
                        {
                            ["DockId"] = (string)dock["DockID"],
                            ["DockDescription"] = (string)dock["DockDescription"],
                            ["StartDate"] = start.ToString("s"),
                            ["EndDate"] = end.ToString("s"),
                            ["Slot"] = $"{start:HH:mm} - {end:HH:mm} ({(string)dock["DockDescription"]})"
                        };
                        (start == wanted ? exact : close).Add(slot);
                    }
                }
                return Json.Ok(new JsonObject { ["ExactMatch"] = exact, ["CloseMatch"] = close });
            });

            api.MapPost("dockCommitment/createDockCommitment", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var (entity, stop) = store.Stop(body.Str("StopID"));
                var error = Check(store, body, stop, null);
                if (error != null)
                {
                    return Fail(error);
                }
                var id = "DC-" + store.NextId++;
                while (Commitments(store).Any(d => (string)d["DockCommitmentID"] == id))
                {
                    id = "DC-" + store.NextId++;
                }
                var dock = new JsonObject
                {
                    ["DockCommitmentID"] = id,
                    ["DockID"] = body.Str("DockID"),
                    ["LoadID"] = (string)entity["LoadID"],
                    ["TripID"] = (string)entity["TripID"],
                    ["StopID"] = (string)stop["StopID"],
                    ["StartDate"] = Json.Iso(body.Str("StartDate")),
                    ["EndDate"] = Json.Iso(body.Str("EndDate")),
                    ["UserID"] = (string)AuthApi.Session(c).User["UserName"]
                };
                Commitments(store).Add(dock);
                return Json.Ok(DockDetails(store, dock));
            });

            api.MapPost("dockCommitment/updateDockCommitment", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var dock = Commitments(store).Select(d => d.AsObject()).FirstOrDefault(d => (string)d["DockCommitmentID"] == body.Str("DockCommitmentID"));
                var error = dock == null ? "Unknown dock commitment" : Check(store, body, store.Stop((string)dock["StopID"]).Stop, dock);
                if (error != null)
                {
                    return Fail(error);
                }
                dock["DockID"] = body.Str("DockID");
                dock["StartDate"] = Json.Iso(body.Str("StartDate"));
                dock["EndDate"] = Json.Iso(body.Str("EndDate"));
                return Json.Ok(DockDetails(store, dock));
            });

            api.MapMethods("dockCommitment/deleteDockCommitment", new[] { "POST", "DELETE" }, async (HttpContext c, Store store) =>
            {
                var body = c.Request.ContentLength > 0 ? await Json.Body(c.Request) : new JsonObject();
                var id = Query(c, "dockCmtdId") ?? Query(c, "dockCommitmentID") ?? body.Str("DockCommitmentID") ?? body.Str("items");
                var dock = Commitments(store).FirstOrDefault(d => (string)d["DockCommitmentID"] == id?.Trim('"'));
                if (dock == null)
                {
                    return Fail("Unknown dock commitment", 404);
                }
                Commitments(store).Remove(dock);
                return Json.Ok(DriverApi.Reply("SUCCESS"));
            });
        }

        /// <summary>A commitment needs a dock of the stop's location, a valid time span, no overlap with another one, and is the stop's only one.</summary>
        static string Check(Store store, JsonObject body, JsonObject stop, JsonObject self)
        {
            var dock = store.List("Docks").FirstOrDefault(d => (string)d["DockID"] == body.Str("DockID"));
            if (stop == null || dock == null || (string)dock["LocationID"] != (string)stop["locationID"])
            {
                return "The dock does not serve this stop.";
            }
            if (Json.Date(body.Str("StartDate")) is not DateTime start || Json.Date(body.Str("EndDate")) is not DateTime end || end <= start)
            {
                return "The time span is not valid.";
            }
            if (self == null && store.Seed["DockCommitments"].AsArray().Any(d => (string)d["StopID"] == (string)stop["StopID"]))
            {
                return "The stop has a dock commitment already.";
            }
            var overlap = store.Seed["DockCommitments"].AsArray().Any(d => d != self && (string)d["DockID"] == (string)dock["DockID"]
                && DateTime.Parse((string)d["StartDate"]) < end && DateTime.Parse((string)d["EndDate"]) > start);
            return overlap ? "The dock is taken at that time." : null;
        }
    }
}
