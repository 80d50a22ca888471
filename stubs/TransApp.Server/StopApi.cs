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

        /// <summary>Marks one task of the stop done; only a stop that is being processed has tasks.</summary>
        static IResult Task(Store store, JsonObject body, Func<JsonObject, string> task)
        {
            var stop = store.Stop(body.Str("stopID")).Stop;
            if (stop?["TaskStatus"] is not JsonObject tasks)
            {
                return Fail("The stop is not being processed.");
            }
            var name = task(stop);
            if ((string)tasks[name] == "Completed")
            {
                return Fail("This task is already completed");
            }
            tasks[name] = "Completed";
            return Json.Ok(DriverApi.Reply("SUCCESS", DriverApi.TaskView(stop)));
        }

        /// <summary>The delivery was confirmed (signature or code): the stop's authentication task is done.</summary>
        public static void Authenticated(Store store, string stopId)
        {
            if (store.Stop(stopId).Stop?["TaskStatus"] is JsonObject tasks && (string)tasks["Authentication"] == "Pending")
            {
                tasks["Authentication"] = "Completed";
            }
        }

        static bool IsPick(JsonObject stop) => ((string)stop["StopType"]).StartsWith("Pick");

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

            api.MapPost("stop/stopCheckin", async (HttpContext c, Store store) => Task(store, await Json.Body(c.Request), s => "CheckIn"));
            api.MapPost("stop/stopCheckout", async (HttpContext c, Store store) => Task(store, await Json.Body(c.Request), s => "CheckOut"));
            api.MapPost("stop/trailerLoadingUnloadingStart", async (HttpContext c, Store store) =>
                Task(store, await Json.Body(c.Request), s => IsPick(s) ? "StartPickup" : "StartDelivery"));
            api.MapPost("stop/trailerLoadingUnloadingEnd", async (HttpContext c, Store store) =>
                Task(store, await Json.Body(c.Request), s => IsPick(s) ? "CompletePick" : "CompleteDrop"));

            api.MapPost("stop/updatePODStatus", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var (entity, stop) = store.Stop(body.Str("StopID"));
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
                        shipment["ShipmentStatus"] = "Delivered";
                    }
                }
                if (!string.IsNullOrEmpty(body.Str("SignedBy")))
                {
                    stop["SignedBy"] = body.Str("SignedBy");
                }
                tasks["PodStatus"] = "Completed";
                tasks["ProofProcessing"] = "Completed";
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
                if (stop == null)
                {
                    return Fail("Unknown stop", 404);
                }
                JsonArray Side(string side) => new JsonArray(DriverApi.Shipments(entity, stop, side).Select(s => Shipment(store, entity, s)).ToArray());
                var picks = Side("PickStopID");
                var drops = Side("DropStopID");
                return Json.Ok(new JsonObject
                {
                    ["StopID"] = (string)stop["StopID"],
                    ["StopStatus"] = (string)stop["DisplayStatus"] ?? "Upcoming",
                    ["PickShipments"] = picks,
                    ["DropShipments"] = drops,
                    ["IsPickShipmentVisible"] = picks.Count > 0,
                    ["IsDropShipmentVisible"] = drops.Count > 0,
                    ["PodAttached"] = store.Attachments.Any(a => (string)a["EntityCode"] == (string)stop["StopID"]),
                    ["NumOfAttachments"] = store.Attachments.Count(a => (string)a["EntityCode"] == (string)stop["StopID"]),
                    ["ReportedDate"] = DateTime.UtcNow.ToString("s")
                });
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
                            ["TaskStatus"] = stop["TaskStatus"] == null ? null : DriverApi.TaskView(stop),
                            ["TmuStatus"] = (string)stop["DisplayStatus"] ?? "Upcoming"
                        }
                    });
                });
            }

            api.MapGet("load/getStopPODCodes", (Store store) => Json.Ok(Store.Copy(store.Seed["ReasonCodes"]["StopPod"])));
            api.MapGet("load/getShipmentPODCodes", (Store store) => Json.Ok(Store.Copy(store.Seed["ReasonCodes"]["ShipmentPod"])));
            api.MapGet("stop/getUpdateETACodesList", (Store store) => Json.Ok(Store.Copy(store.Seed["ReasonCodes"]["UpdateEta"])));

            api.MapGet("shipment/shipmentDetail", (HttpContext c, Store store) =>
            {
                var id = Query(c, "shipmentID") ?? Query(c, "shipmentId");
                var entity = store.Entities.FirstOrDefault(e => e["Shipments"].AsArray().Any(s => (string)s["ShipmentId"] == id));
                var shipment = entity?["Shipments"].AsArray().First(s => (string)s["ShipmentId"] == id).AsObject();
                return shipment == null ? Fail("Unknown shipment", 404) : Json.Ok(Shipment(store, entity, shipment));
            });

            api.MapPost("stop/updateStopETA", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var stop = store.Stop(body.Str("StopID")).Stop;
                if (stop == null || !DateTime.TryParse(body.Str("UpdatedDate"), out _))
                {
                    return Fail("Unknown stop or date.");
                }
                if (!store.Seed["ReasonCodes"]["UpdateEta"].AsArray().Any(r => (string)r["Code"] == body.Str("Reason")))
                {
                    return Fail("Unknown reason code.");
                }
                stop["EstimatedTimeOfArrival"] = body.Str("UpdatedDate");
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
                body["reportedDate"] = body.Str("intiatedDate") ?? DateTime.UtcNow.ToString("s");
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
                    Authenticated(store, DriverApi.DutyOf(store, (string)store.UserByName(Query(c, "userId"))?["EntityCode"] ?? "")?.CurrentStopId);
                }
                return Json.Ok(new JsonObject { ["Info"] = valid ? "valid" : "invalid" });
            });

            MapDock(api);
        }

        static JsonNode Shipment(Store store, JsonObject entity, JsonObject shipment)
        {
            var view = (JsonObject)Store.Copy(shipment);
            view["ShipmentStatus"] ??= "Planned";
            view["LoadID"] = (string)entity["LoadID"];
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
            var statuses = new JsonArray(store.Events.Where(e => e.Str("entityID") == id).Select(e => (JsonNode)new JsonObject
            {
                ["status"] = e.Str("eventText") ?? e.Str("eventCode"),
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
                if (stop == null || !DateTime.TryParse(Field("startDate"), out var wanted))
                {
                    return Fail("Unknown stop or date.");
                }
                var hours = double.TryParse(Field("duration"), out var h) && h > 0 ? h : 1;
                var exact = new JsonArray();
                var close = new JsonArray();
                foreach (var dock in store.List("Docks").Where(d => (string)d["LocationID"] == (string)stop["locationID"]))
                {
                    for (var start = wanted.Date.AddHours((int)dock["OpenHour"]); start.AddHours(hours) <= wanted.Date.AddHours((int)dock["CloseHour"]); start = start.AddHours(1))
                    {
                        var end = start.AddHours(hours);
                        var taken = Commitments(store).Any(d => (string)d["DockID"] == (string)dock["DockID"]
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
                            ["Slot"] = $"{start:HH:mm} - {end:HH:mm}"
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
                var dock = new JsonObject
                {
                    ["DockCommitmentID"] = "DC-" + store.NextId++,
                    ["DockID"] = body.Str("DockID"),
                    ["LoadID"] = (string)entity["LoadID"],
                    ["TripID"] = (string)entity["TripID"],
                    ["StopID"] = (string)stop["StopID"],
                    ["StartDate"] = body.Str("StartDate"),
                    ["EndDate"] = body.Str("EndDate"),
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
                dock["StartDate"] = body.Str("StartDate");
                dock["EndDate"] = body.Str("EndDate");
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

        /// <summary>A commitment needs a dock of the stop's location, a valid time span and no overlap with another one.</summary>
        static string Check(Store store, JsonObject body, JsonObject stop, JsonObject self)
        {
            var dock = store.List("Docks").FirstOrDefault(d => (string)d["DockID"] == body.Str("DockID"));
            if (stop == null || dock == null || (string)dock["LocationID"] != (string)stop["locationID"])
            {
                return "The dock does not serve this stop.";
            }
            if (!DateTime.TryParse(body.Str("StartDate"), out var start) || !DateTime.TryParse(body.Str("EndDate"), out var end) || end <= start)
            {
                return "The time span is not valid.";
            }
            var overlap = store.Seed["DockCommitments"].AsArray().Any(d => d != self && (string)d["DockID"] == (string)dock["DockID"]
                && DateTime.Parse((string)d["StartDate"]) < end && DateTime.Parse((string)d["EndDate"]) > start);
            return overlap ? "The dock is taken at that time." : null;
        }
    }
}
