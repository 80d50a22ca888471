// Stand-in for the transport server's driver endpoints: assignments (driver/*), load and trip
// details (load/*, trip/*), the on-duty work (start duty, arrive, complete stop, end trip, swap)
// and the driver's activities (activity/*).
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public static class DriverApi
    {
        public static string Code(HttpContext context) => (string)AuthApi.Session(context).User["EntityCode"];

        static bool Has(JsonObject entity, string driver) => entity["Drivers"]?.AsArray().Any(d => (string)d == driver) == true;

        /// <summary>The driver's own partially completed load or trip: its pending stops are finished off duty.</summary>
        public static bool Partial(JsonObject entity, string driver) => (string)entity?["status"] == "PartiallyCompleted" && Has(entity, driver);

        /// <summary>The entity as the app reads it: counts, cities and stop statuses filled in from the store.</summary>
        public static JsonObject View(Store store, JsonObject entity)
        {
            var view = (JsonObject)Store.Copy(entity);
            var stops = view["Stops"].AsArray();
            view["NumberOfStops"] = stops.Count.ToString();
            view["OriginCity"] = (string)stops.FirstOrDefault()?["StopCity"];
            view["DestinationCity"] = (string)stops.LastOrDefault()?["StopCity"];
            view["OriginCityCount"] = stops.Count(s => (string)s["StopCity"] == (string)view["OriginCity"]).ToString();
            view["DestinationCityCount"] = stops.Count(s => (string)s["StopCity"] == (string)view["DestinationCity"]).ToString();
            view["NumberOfCities"] = stops.Select(s => (string)s["StopCity"]).Distinct().Count().ToString();
            foreach (var details in new[] { view["LoadDetails"], view["TripDetails"] }.OfType<JsonObject>())
            {
                details["numOfShipments"] ??= entity["Shipments"].AsArray().Count.ToString();
                if (view["TrailerNumbers"] == null && !string.IsNullOrEmpty((string)details["trailerNumber"]))
                {
                    view["TrailerNumbers"] = new JsonArray(new JsonObject { ["LoadId"] = (string)entity["Stops"][0]?["LoadID"] ?? Store.Id(entity), ["TrailerNumber"] = (string)details["trailerNumber"] });
                }
            }
            view["Drivers"] = new JsonArray(entity["Drivers"].AsArray().Select(d => (JsonNode)Driver(store, (string)d)).ToArray());
            foreach (var stop in stops.Select(s => s.AsObject()))
            {
                stop["LoadID"] ??= (string)entity["LoadID"];
                stop["TripID"] ??= (string)entity["TripID"];
                stop["DisplayStatus"] ??= "Upcoming";
                stop["StopOperationalStatus"] = Progress(stop);
                stop["StopStatus"] = Progress(stop).Replace('_', ' ');
                stop["NumberOfShipmentsPicked"] = Shipments(entity, stop, "PickStopID").Count().ToString();
                stop["NumberOfShipmentsDropped"] = Shipments(entity, stop, "DropStopID").Count().ToString();
                var dock = store.List("DockCommitments").FirstOrDefault(d => (string)d["StopID"] == (string)stop["StopID"]);
                stop["DockCommitmentStatus"] = StopApi.DockStatus(store, stop);
                stop["DockCommitmentDetails"] = dock == null ? null : StopApi.DockDetails(store, dock);
                stop["AppointmentDetails"] = dock == null ? null : new JsonObject
                {
                    ["AppointmentID"] = (string)dock["DockCommitmentID"],
                    ["AppointmentStartDateTime"] = (string)dock["StartDate"],
                    ["AppointmentEndDateTime"] = (string)dock["EndDate"]
                };
                stop.Remove("TaskStatus");
            }
            return view;
        }

        /// <summary>
        /// The stop's progress as a StopStatus enum name (Pick_Up_Pending, Picked_Up, Drop_Pending, Dropped, ...): StopOperationalStatus
        /// carries the name, StopStatus the same words with spaces, as the app compares them.
        /// </summary>
        public static string Progress(JsonObject stop)
        {
            var type = (string)stop["StopType"] ?? "";
            bool Done(string task) => (string)stop["DisplayStatus"] == "Completed" || (string)stop["TaskStatus"]?[task] is "Completed" or "ExternallyCompleted";
            bool pick = type.Contains("Pick"), drop = type.Contains("Drop"), picked = Done("CompletePick"), dropped = Done("CompleteDrop");
            if (pick && drop)
            {
                return dropped ? (picked ? "Dropped_and_Picked_Up" : "Dropped_Q_Pick_Up_Pending") : "Drop_and_Pick_Up_Pending";
            }
            return pick ? (picked ? "Picked_Up" : "Pick_Up_Pending") : (dropped ? "Dropped" : "Drop_Pending");
        }

        public static JsonObject Driver(Store store, string code)
        {
            var user = store.UserByCode(code);
            return new JsonObject { ["DricerCD"] = code, ["DriverName"] = (string)user?["Name"], ["LicNum"] = (string)user?["TractorLicenseNumber"] };
        }

        public static IEnumerable<JsonObject> Shipments(JsonObject entity, JsonObject stop, string side) =>
            entity["Shipments"].AsArray().Select(s => s.AsObject()).Where(s => (string)s[side] == (string)stop["StopID"]);

        public static JsonObject Page(Store store, string type, IEnumerable<JsonObject> entities, string href)
        {
            var list = entities.Select(e => (JsonNode)new JsonObject { ["EntityType"] = (string)e["EntityType"], ["Entity"] = View(store, e) }).ToArray();
            return new JsonObject
            {
                ["AssignmentType"] = type,
                ["Count"] = list.Length,
                ["Assignments"] = new JsonArray(list),
                ["_links"] = new JsonObject { ["Self"] = new JsonObject { ["Href"] = href } }
            };
        }

        /// <summary>ApiResponse; a failure's reason is also Details[0], where the app looks for it.</summary>
        public static JsonObject Reply(string message, JsonNode data = null) =>
            new JsonObject { ["Message"] = message, ["Details"] = message == "SUCCESS" ? new JsonArray() : new JsonArray(message), ["Data"] = data };

        /// <summary>The reason the app knows for an on-duty call after the driver's duty ended.</summary>
        public const string DutyGone = "OnDuty Entity was deleted";

        static IResult Fail(string message, int status = 400) => Results.Text(Reply(message).ToJsonString(), "application/json", statusCode: status);

        public static Duty DutyOf(Store store, string driver) => store.Duties.GetValueOrDefault(driver);

        static JsonObject NextStop(JsonObject entity) =>
            entity["Stops"].AsArray().Select(s => s.AsObject()).FirstOrDefault(s => (string)s["DisplayStatus"] is null or "Upcoming");

        /// <summary>Per-stop tasks: the ones the stop type and the server switches call for start "Pending".</summary>
        public static JsonObject NewTasks(Store store, JsonObject stop)
        {
            var p = store.Seed["ServerParameters"].AsObject();
            bool pick = ((string)stop["StopType"]).Contains("Pick"), drop = ((string)stop["StopType"]).Contains("Drop");
            bool dock = p.Str("INCLUDE_LOADING_UNLOADING_DETAILS") == "TRUE", checkInOut = p.Str("STOP_CONFIRMATION_WORKFLOW") != "QUICK_CONFIRM";
            string State(bool on) => on ? "Pending" : "NA";
            return new JsonObject
            {
                ["CheckIn"] = State(checkInOut),
                ["StartPickup"] = State(pick && dock),
                ["CompletePick"] = State(pick),
                ["StartDelivery"] = State(drop && dock),
                ["CompleteDrop"] = State(drop),
                ["ProofProcessing"] = State(drop),
                ["PodStatus"] = State(drop && p.Str("POD_STATUS_TRIGGER") != "NONE"),
                ["Authentication"] = State(drop && p.Str("DLVY_AUTHENTICATION") != "NONE"),
                ["CheckOut"] = State(checkInOut)
            };
        }

        /// <summary>The task status as both models read it (CurrentStopTaskStatusModel and OnDuty.TaskStatus).</summary>
        public static JsonObject TaskView(JsonObject stop)
        {
            var tasks = (JsonObject)Store.Copy(stop["TaskStatus"]) ?? new JsonObject();
            tasks["CompleteDelivery"] = tasks["CompleteDrop"]?.DeepClone();
            tasks["StopID"] = (string)stop["StopID"];
            tasks["StopType"] = (string)stop["StopType"];
            return tasks;
        }

        public static JsonObject OnDutyModel(Store store, string driver)
        {
            var duty = DutyOf(store, driver);
            if (duty == null)
            {
                return new JsonObject { ["HasOnDutyLoad"] = false, ["ActiveDriver"] = false };
            }
            var entity = duty.Entity;
            var current = duty.CurrentStopId == null ? null : store.Stop(duty.CurrentStopId).Stop;
            var next = NextStop(entity);
            return new JsonObject
            {
                ["HasOnDutyLoad"] = true,
                ["EntityID"] = Store.Id(entity),
                ["EntityType"] = (string)entity["EntityType"],
                ["ActiveDriver"] = duty.ActiveDriver == driver,
                ["IsTeamDriver"] = entity.Bool("TeamDriver") || entity.Bool("RelayDriver"),
                ["IsRelayDriver"] = entity.Bool("RelayDriver"),
                ["HasCurrentStop"] = current != null,
                ["CurrentStop"] = current == null ? null : new JsonObject { ["StopID"] = (string)current["StopID"], ["TaskStatus"] = TaskView(current) },
                ["HasUpcomingStop"] = current == null && next != null,
                ["UpcomingStop"] = current == null && next != null ? new JsonObject { ["StopID"] = (string)next["StopID"] } : null,
                ["HasRelatedRelayAssignments"] = false,
                ["RelatedRelayAssignments"] = new JsonArray()
            };
        }

        static void EndDuty(Store store, JsonObject entity)
        {
            foreach (var key in store.Duties.Where(d => d.Value.Entity == entity).Select(d => d.Key).ToList())
            {
                store.Duties.Remove(key);
            }
        }

        static string AssignmentState(JsonObject entity) =>
            entity["Stops"].AsArray().All(s => (string)s["DisplayStatus"] == "Completed") ? "Completed" : "PartiallyCompleted";

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("driver/getOfferedLoads", (HttpContext c, Store store) =>
                Json.Ok(Page(store, "Offered", store.Entities.Where(e => Has(e, Code(c)) && (string)e["status"] == "Offered"), c.Request.Path)));

            api.MapGet("driver/getAcceptedLoads", (HttpContext c, Store store) =>
                Json.Ok(Page(store, "Accepted", store.Entities.Where(e => Has(e, Code(c)) && (string)e["status"] == "Accepted"), c.Request.Path)));

            api.MapGet("driver/getPartiallyDeliveredLoads/{code}", (string code, HttpContext c, Store store) =>
                Json.Ok(Page(store, "PartiallyCompleted", store.Entities.Where(e => Has(e, code) && (string)e["status"] == "PartiallyCompleted"), c.Request.Path)));

            api.MapGet("driver/getDeliveredLoad", (string driverId, int month, int year, HttpContext c, Store store) =>
                Json.Ok(Page(store, "Completed", store.Entities.Where(e => Has(e, driverId ?? Code(c)) && (string)e["status"] == "Completed"
                    && DateTime.TryParse((string)e["ArrivalDate"], out var d) && d.Month == month && d.Year == year), c.Request.Path)));

            api.MapPost("driver/confirmOfferedLoad", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var entity = store.Entity(body.Str("entityID"));
                if (entity == null || !Has(entity, Code(c)) || (string)entity["status"] != "Offered")
                {
                    return Fail("The offer is no longer open.");
                }
                entity["status"] = "Accepted";
                return Json.Ok(Reply("SUCCESS"));
            });

            api.MapPost("driver/declineOfferedLoad", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var entity = store.Entity(body.Str("entityID"));
                if (entity == null || !Has(entity, Code(c)) || (string)entity["status"] != "Offered")
                {
                    return Fail("The offer is no longer open.");
                }
                if (!store.Seed["ReasonCodes"]["DriverDecline"].AsArray().Any(r => (string)r["Code"] == body.Str("reasonCode")))
                {
                    return Fail("Unknown reason code.");
                }
                entity["status"] = "Declined";
                entity["DeclineReason"] = body.Str("reasonCode");
                var drivers = entity["Drivers"].AsArray();
                drivers.Remove(drivers.First(d => (string)d == Code(c)));
                return Json.Ok(Reply("SUCCESS"));
            });

            api.MapGet("driver/getDeclinedCodesList", (Store store) => Json.Ok(Store.Copy(store.Seed["ReasonCodes"]["DriverDecline"])));

            api.MapGet("load/getLoadDetails/{id}", (string id, Store store) => Details(store, id, "Load"));
            api.MapGet("trip/getTripDetails/{id}", (string id, Store store) => Details(store, id, "Trip"));

            api.MapGet("stop/fetchStopLocationsInLoad", (string loadID, Store store) => Locations(store, loadID));
            api.MapGet("stop/fetchStopsInTrip", (string tripID, Store store) => Locations(store, tripID));

            api.MapPost("driver/startDuty", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var entity = store.Entity(body.Str("entityID"));
                var driver = Code(c);
                if (entity == null || !Has(entity, driver) || (string)entity["status"] != "Accepted" || DutyOf(store, driver) != null)
                {
                    return Json.Ok(false);
                }
                foreach (var d in entity["Drivers"].AsArray())
                {
                    store.Duties[(string)d] = new Duty { Entity = entity, ActiveDriver = driver };
                }
                entity["CurrentOperationalStatus"] = "InTransit";
                entity["navigationalStatus"] = "Execution";
                Log(store, entity, "Duty started");
                return Json.Ok(true);
            });

            foreach (var verb in new[] { "GET", "POST" })
            {
                api.MapMethods("driver/getOnDutyEntityDetails", new[] { verb }, (HttpContext c, Store store) =>
                {
                    // A driver code in the query (the team partner's, before a swap) asks about that driver.
                    var asked = c.Request.Query.Select(q => q.Value.ToString()).FirstOrDefault(v => store.UserByCode(v) != null);
                    return Json.Ok(OnDutyModel(store, asked ?? Code(c)));
                });
            }

            // The store is the only copy of the duty, so there is never anything to bring over (Data = Config.DataAlreadyInSync's text).
            api.MapPost("driver/updateOnDutyEntityDetails", (HttpContext c, Store store) =>
                DutyOf(store, Code(c)) == null ? Fail(DutyGone, 417) : Json.Ok(Reply("SUCCESS", "Data already in sync")));

            api.MapGet("driver/getUpcomingStop", (HttpContext c, Store store) =>
            {
                var duty = DutyOf(store, Code(c));
                var next = duty == null ? null : NextStop(duty.Entity);
                if (next == null)
                {
                    return Json.Ok(Reply("NO_UPCOMING_STOP"));
                }
                var stops = duty.Entity["Stops"].AsArray();
                var index = stops.IndexOf(next);
                var dock = store.List("DockCommitments").FirstOrDefault(d => (string)d["StopID"] == (string)next["StopID"]);
                return Json.Ok(Reply("SUCCESS", new JsonObject
                {
                    ["StopId"] = (string)next["StopID"],
                    ["StopName"] = (string)next["StopName"],
                    ["StopCity"] = (string)next["StopCity"],
                    ["EntityId"] = Store.Id(duty.Entity),
                    ["EntityType"] = (string)duty.Entity["EntityType"],
                    ["Latitude"] = next["Latitude"]?.ToString(),
                    ["Longitude"] = next["Longitude"]?.ToString(),
                    ["EstimatedTimeOfArrival"] = (string)next["EstimatedTimeOfArrival"],
                    ["Distance"] = (string)duty.Entity["TotalDistance"],
                    ["DrivingMode"] = "DRIVING",
                    ["IsLastStop"] = index == stops.Count - 1,
                    ["StopNumberByTotalStops"] = $"{index + 1}/{stops.Count}",
                    ["DockCommitmentStatus"] = StopApi.DockStatus(store, next),
                    ["DockCommitment"] = dock == null ? null : StopApi.DockDetails(store, dock)
                }));
            });

            api.MapPost("driver/arriveAtStop", (HttpContext c, Store store) =>
            {
                var duty = DutyOf(store, Code(c));
                var next = duty == null || duty.CurrentStopId != null ? null : NextStop(duty.Entity);
                if (next == null)
                {
                    return Fail("No upcoming stop to arrive at.");
                }
                Arrive(store, duty, next);
                return Json.Ok(Reply("SUCCESS", OnDutyModel(store, Code(c))));
            });

            api.MapPost("driver/arriveAtSkippedStop", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var duty = DutyOf(store, Code(c));
                var stop = duty?.Entity["Stops"].AsArray().Select(s => s.AsObject())
                    .FirstOrDefault(s => (string)s["StopID"] == (body.Str("stopId") ?? c.Request.Query["stopId"].ToString()) && (string)s["DisplayStatus"] == "Skipped");
                if (stop == null || duty.CurrentStopId != null)
                {
                    return Fail("The stop is not a skipped stop of the assignment.");
                }
                // The driver heads back to it: it is the upcoming stop again (the app then opens the map
                // with getUpcomingStop and arrives through arriveAtStop).
                stop["DisplayStatus"] = "Upcoming";
                Log(store, duty.Entity, "Revisiting " + (string)stop["StopName"], stop);
                return Json.Ok(Reply("SUCCESS"));
            });

            foreach (var path in new[] { "driver/getStopTaskStatus", "driver/getCurrentStopTaskStatus" })
            {
                api.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext c, Store store) =>
                {
                    var body = c.Request.Method == "POST" ? await Json.Body(c.Request) : new JsonObject();
                    var stopId = body.Str("stopID") ?? c.Request.Query["stopID"].FirstOrDefault() ?? DutyOf(store, Code(c))?.CurrentStopId;
                    var stop = store.Stop(stopId).Stop;
                    if (stop == null)
                    {
                        return Fail("Unknown stop.", 404);
                    }
                    return Json.Ok(stop["TaskStatus"] == null ? new JsonObject { ["StopID"] = stopId } : TaskView(stop));
                });
            }

            api.MapPost("driver/completeCurrentStop", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var duty = DutyOf(store, Code(c));
                if (duty?.CurrentStopId == null || (body.Str("stopID") != null && body.Str("stopID") != duty.CurrentStopId))
                {
                    return duty == null ? Fail(DutyGone, 417) : Fail("The stop is not the current stop.");
                }
                var stop = store.Stop(duty.CurrentStopId).Stop;
                stop["DisplayStatus"] = stop["TaskStatus"].AsObject().Any(t => (string)t.Value == "Pending") ? "Pending" : "Completed";
                Log(store, duty.Entity, "Departed " + (string)stop["StopName"], stop);
                foreach (var d in store.Duties.Values.Where(d => d.Entity == duty.Entity))
                {
                    d.CurrentStopId = null;
                }
                return Json.Ok(Reply("SUCCESS", OnDutyModel(store, Code(c))));
            });

            api.MapPost("driver/endTrip", (HttpContext c, Store store) =>
            {
                var duty = DutyOf(store, Code(c));
                if (duty == null)
                {
                    return Fail(DutyGone, 417);
                }
                duty.Entity["status"] = AssignmentState(duty.Entity);
                duty.Entity["CurrentOperationalStatus"] = (string)duty.Entity["status"] == "Completed" ? "Completed" : "InTransit";
                Log(store, duty.Entity, "Assignment ended");
                EndDuty(store, duty.Entity);
                return Json.Ok(Reply("SUCCESS"));
            });

            api.MapPost("driver/updatePartiallyCompletedAssignment", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var entity = store.Entity(body.Str("entityID"));
                if (entity == null || !Has(entity, Code(c)))
                {
                    return Fail("Unknown assignment.", 404);
                }
                entity["status"] = AssignmentState(entity);
                var complete = (string)entity["status"] == "Completed";
                return Json.Ok(new JsonObject { ["message"] = "SUCCESS", ["details"] = null, ["data"] = new JsonObject { ["assignmentComplete"] = complete } });
            });

            api.MapPost("driver/updateLocation", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                body["driverCode"] = Code(c);
                body["reportedDate"] = Json.Iso(body.Str("updatedDateTime")) ?? DateTime.UtcNow.ToString("s");
                store.Events.Add(body);
                return Json.Ok(true);
            });

            api.MapGet("driver/getRelatedDrivers", (HttpContext c, Store store) =>
            {
                var duty = DutyOf(store, Code(c));
                var drivers = duty?.Entity["Drivers"].AsArray().Select(d => (JsonNode)new JsonObject
                {
                    ["driverCD"] = (string)d,
                    ["driverName"] = (string)store.UserByCode((string)d)?["Name"],
                    ["isActive"] = duty.ActiveDriver == (string)d
                }).ToArray() ?? System.Array.Empty<JsonNode>();
                return Json.Ok(new JsonObject { ["data"] = new JsonObject { ["allDrivers"] = new JsonArray(drivers) } });
            });

            api.MapPost("driver/driverSwap", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var duty = DutyOf(store, Code(c));
                // The passive driver takes over from the active one.
                var to = body.Str("passiveDriverCode");
                if (duty == null || to == null || !Has(duty.Entity, to) || body.Str("activeDriverCode") != duty.ActiveDriver || duty.CurrentStopId != null)
                {
                    return Json.Ok(new JsonObject { ["message"] = "DRIVER_SWAP_FAILED" });
                }
                foreach (var d in store.Duties.Values.Where(d => d.Entity == duty.Entity))
                {
                    d.ActiveDriver = to;
                }
                return Json.Ok(new JsonObject { ["message"] = "DRIVER_SWAP_SUCESS" });
            });

            api.MapGet("driver/getOndutyRecordForOffline", (HttpContext c, Store store) =>
                Json.Ok(new JsonObject { ["OnDutyEntity"] = OnDutyModel(store, Code(c)) }));

            api.MapGet("driver/getDetailsForOffline", (HttpContext c, Store store) =>
            {
                var duty = DutyOf(store, Code(c));
                if (duty == null)
                {
                    return Json.Ok(new JsonObject());
                }
                var view = View(store, duty.Entity);
                var stops = view["Stops"].AsArray();
                // StopDetail = the stop + what the upcoming-stop and processing-stop answers carry, for offline use.
                var details = stops.Select((s, i) =>
                {
                    var detail = (JsonObject)Store.Copy(s);
                    foreach (var field in StopApi.Processing(store, duty.Entity, store.Stop((string)s["StopID"]).Stop).Where(f => detail[f.Key] == null))
                    {
                        detail[field.Key] = Store.Copy(field.Value);
                    }
                    detail["Latitude"] = s["Latitude"]?.ToString();
                    detail["Longitude"] = s["Longitude"]?.ToString();
                    detail["Distance"] = (string)duty.Entity["TotalDistance"];
                    detail["DrivingMode"] = "DRIVING";
                    detail["IsLastStop"] = i == stops.Count - 1;
                    return (JsonNode)detail;
                });
                return Json.Ok(new JsonObject
                {
                    ["LoadDetails"] = new JsonArray(view),
                    ["StopDetails"] = new JsonArray(details.ToArray()),
                    ["ShipmentDetails"] = new JsonArray(duty.Entity["Shipments"].AsArray().Select(s => StopApi.Shipment(store, duty.Entity, s.AsObject())).ToArray()),
                    ["StopPODCodes"] = Store.Copy(store.Seed["ReasonCodes"]["StopPod"])
                });
            });

            MapActivities(api);
        }

        /// <summary>A tracking event of the entity (read back by load/trip getTrackingDetails).</summary>
        public static void Log(Store store, JsonObject entity, string text, JsonObject stop = null)
        {
            store.Events.Add(new JsonObject
            {
                ["entityID"] = Store.Id(entity),
                ["eventText"] = text,
                ["reportedDate"] = DateTime.UtcNow.ToString("s"),
                ["city"] = (string)stop?["StopCity"],
                ["state"] = (string)stop?["StopState"]
            });
        }

        static void Arrive(Store store, Duty duty, JsonObject stop)
        {
            Log(store, duty.Entity, "Arrived at " + (string)stop["StopName"], stop);
            stop["DisplayStatus"] = "Current";
            // Tasks the office already did for this stop stay done.
            stop["TaskStatus"] ??= NewTasks(store, stop);
            foreach (var d in store.Duties.Values.Where(d => d.Entity == duty.Entity))
            {
                d.CurrentStopId = (string)stop["StopID"];
            }
        }

        static IResult Details(Store store, string id, string type)
        {
            var entity = store.Entity(id);
            return entity == null || (string)entity["EntityType"] != type ? Fail($"{type} {id} not found", 404) : Json.Ok(View(store, entity));
        }

        static IResult Locations(Store store, string id)
        {
            var entity = store.Entity(id);
            if (entity == null)
            {
                return Fail($"{id} not found", 404);
            }
            var info = entity["Stops"].AsArray().Select(s => (JsonNode)new JsonObject
            {
                ["StopID"] = (string)s["StopID"],
                ["StopType"] = (string)s["StopType"],
                ["title"] = (string)s["StopName"],
                ["Lat"] = s["Latitude"]?.DeepClone(),
                ["Lon"] = s["Longitude"]?.DeepClone()
            }).ToArray();
            return Json.Ok(new JsonObject { ["Info"] = new JsonArray(info) });
        }

        static void MapActivities(RouteGroupBuilder api)
        {
            api.MapGet("activity/getActivityCodes", (Store store) => Json.Ok(new JsonObject { ["Data"] = Store.Copy(store.Seed["ActivityCodes"]) }));

            api.MapGet("activity/getDriverActivities", (string startDate, HttpContext c, Store store) =>
            {
                // startDate = the device's midnight in UTC: the activities that start within the 24 hours from it, newest first.
                var from = Json.Date(startDate) ?? DateTime.UtcNow.Date;
                var list = store.Activities.Where(a => (string)a["Driver"] == Code(c) && Json.Date((string)a["StartDate"]) is DateTime s && s >= from && s < from.AddDays(1))
                    .OrderByDescending(a => Json.Date((string)a["StartDate"]));
                return Json.Ok(new JsonObject { ["Data"] = Store.Array(list) });
            });

            api.MapGet("activity/getCurrentDriverActivity", (HttpContext c, Store store) =>
            {
                var current = store.Activities.LastOrDefault(a => (string)a["Driver"] == Code(c) && a["EndDate"] == null);
                return Json.Ok(new JsonObject { ["Data"] = Store.Copy(current) });
            });

            api.MapPost("activity/startDriverActivity", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                if (store.Activities.Any(a => (string)a["Driver"] == Code(c) && a["EndDate"] == null))
                {
                    return Fail("Activity already in progress");
                }
                var activity = Activity(store, Code(c), body, Json.Iso(body.Str("reportedDate")) ?? DateTime.UtcNow.ToString("s"), null);
                store.Activities.Add(activity);
                return Json.Ok(Reply("SUCCESS", Store.Copy(activity)));
            });

            api.MapPost("activity/endDriverActivity", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var current = store.Activities.LastOrDefault(a => (string)a["Driver"] == Code(c) && a["EndDate"] == null);
                if (current == null)
                {
                    return Fail("No activity in progress");
                }
                current["EndDate"] = Json.Iso(body.Str("reportedDate")) ?? DateTime.UtcNow.ToString("s");
                current["EndDriverActivityId"] = "A" + store.NextId++;
                current["CanEditEndDate"] = true;
                return Json.Ok(Reply("SUCCESS", Store.Copy(current)));
            });

            api.MapPost("activity/createDriverActivity", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var start = Json.Date(body.Str("startDate"));
                if (start == null || Json.Date(body.Str("endDate")) < start)
                {
                    return Fail("The start date is missing or after the end date.");
                }
                var activity = Activity(store, Code(c), body, Json.Iso(body.Str("startDate")), Json.Iso(body.Str("endDate")));
                store.Activities.Add(activity);
                return Json.Ok(Reply("SUCCESS", Store.Copy(activity)));
            });

            api.MapPost("activity/updateDriverActivity", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var activity = store.Activities.FirstOrDefault(a => (string)a["Driver"] == Code(c) && (string)a["StartDriverActivityId"] == body.Str("startDriverActivityID"));
                if (activity == null)
                {
                    return Fail("Unknown activity", 404);
                }
                foreach (var (field, key) in new[] { ("activityCode", "ActivityCode"), ("startDate", "StartDate"), ("endDate", "EndDate") })
                {
                    if (!string.IsNullOrEmpty(body.Str(field)))
                    {
                        activity[key] = key == "ActivityCode" ? body.Str(field) : Json.Iso(body.Str(field));
                    }
                }
                return Json.Ok(Reply("SUCCESS", Store.Copy(activity)));
            });

            api.MapPost("activity/deleteDriverActivity", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var removed = store.Activities.RemoveAll(a => (string)a["Driver"] == Code(c) && (string)a["StartDriverActivityId"] == body.Str("startDriverActivityID"));
                return removed == 0 ? Fail("Unknown activity", 404) : Json.Ok(Reply("SUCCESS"));
            });
        }

        static JsonObject Activity(Store store, string driver, JsonObject body, string start, string end)
        {
            var code = body.Str("activityCode");
            var known = store.Seed["ActivityCodes"].AsArray().FirstOrDefault(a => (string)a["ActivityCode"] == code);
            var id = store.NextId++;
            return new JsonObject
            {
                ["Id"] = id,
                ["Driver"] = driver,
                ["ActivityCode"] = code,
                ["ActivityDesc"] = (string)known?["ActivityDesc"] ?? code,
                ["StartDriverActivityId"] = "A" + id,
                ["EndDriverActivityId"] = end == null ? null : "A" + store.NextId++,
                ["StartDate"] = start,
                ["EndDate"] = end,
                ["CanEditStartDate"] = true,
                ["CanEditEndDate"] = end != null, // an activity in progress has no end to edit yet
                ["LoadId"] = body.Str("systemLoadID"),
                ["TripId"] = body.Str("systemTripID"),
                ["StopId"] = body.Str("systemStopID")
            };
        }
    }
}
