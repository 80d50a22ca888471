// Stand-in for the transport server's carrier and employee endpoints: tenders (carrier/*, tender/*),
// the employee's execution and planned assignments (employee/*), freight charges, tractor numbers
// and the search across loads and trips.
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public static class TenderApi
    {
        static JsonObject User(HttpContext c) => AuthApi.Session(c).User;

        /// <summary>A carrier sees the entities tendered to it; an employee sees them all.</summary>
        static IEnumerable<JsonObject> Visible(HttpContext c, Store store) =>
            (string)User(c)["UserType"] == "Carrier"
                ? store.Entities.Where(e => (string)e["CarrierCode"] == (string)User(c)["EntityCode"])
                : store.Entities;

        static bool Status(JsonObject e, params string[] states) => states.Contains((string)e["CurrentOperationalStatus"]);

        /// <summary>The employee's tabs (and their detail calls) split the entities by navigationalStatus.</summary>
        static bool Phase(JsonObject e, string phase) => (string)e["navigationalStatus"] == phase;

        static JsonObject Detail(Store store, JsonObject entity, string carrierDescription)
        {
            var view = DriverApi.View(store, entity);
            var trip = (string)entity["EntityType"] == "Trip";
            var tendered = Status(entity, "Tendered");
            // The load and trip detail pages both show the status from LoadOperationalStatus.
            view["LoadOperationalStatus"] = (string)entity["CurrentOperationalStatus"];
            // CarrierDetailModel.CarrierTripDisplayStatus knows "Tendered" and "Accepted".
            view["TripDisplayStatus"] = tendered ? "Tendered" : Status(entity, "TenderAccepted", "InTransit", "Completed") ? "Accepted" : (string)entity["CurrentOperationalStatus"];
            view["NumStops"] = (string)view["NumberOfStops"];
            view["TenderAcceptanceLevel"] = trip ? "TRIP" : "LOAD";
            view["TenderAcceptRejectTripLevelOnly"] = trip;
            view["DisplayAcceptRejectButtons"] = tendered ? "true" : "false";
            view["HideDeclineTender"] = tendered ? "no" : "yes";
            view["ServiceType"] = (string)entity["EquipmentType"] ?? "Truckload";
            view["carrDescription"] = carrierDescription;
            if (trip)
            {
                // The trip's loads (Load model names); the tender is answered at trip level.
                var loads = view["Stops"].AsArray().Select(s => (string)s["LoadID"]).Where(id => id != null).Distinct();
                view["Loads"] = new JsonArray(loads.Select(id =>
                {
                    var stops = view["Stops"].AsArray().Where(s => (string)s["LoadID"] == id).ToList();
                    return (JsonNode)new JsonObject
                    {
                        ["loadID"] = id,
                        ["originCity"] = (string)stops.First()["StopCity"],
                        ["destinationCity"] = (string)stops.Last()["StopCity"],
                        ["departureDate"] = (string)stops.First()["EstimatedTimeOfDeparture"] ?? (string)entity["DepartureDate"],
                        ["arrivalDate"] = (string)stops.Last()["EstimatedTimeOfArrival"] ?? (string)entity["ArrivalDate"],
                        ["numStops"] = stops.Count.ToString(),
                        ["serviceType"] = (string)view["ServiceType"],
                        ["tractorNumber"] = (string)entity["TractorNumber"],
                        ["tenderResponseByDate"] = (string)entity["TenderResponseByDate"],
                        ["loadOperationalStatus"] = (string)entity["CurrentOperationalStatus"],
                        ["displayAcceptRejectButtons"] = "false",
                        ["displayDeclineTender"] = tendered ? "YES" : "NO",
                        ["tenderedLevel"] = "TRIP",
                        ["drivers"] = Store.Copy(view["Drivers"]),
                        ["stops"] = new JsonArray(stops.Select(Store.Copy).ToArray())
                    };
                }).ToArray());
            }
            return view;
        }

        static IResult Detail(HttpContext c, Store store, string id, string type, Func<JsonObject, bool> listed)
        {
            var entity = Visible(c, store).FirstOrDefault(e => Store.Id(e) == id && (string)e["EntityType"] == type && listed(e));
            var carrier = store.List("Users").FirstOrDefault(u => (string)u["EntityCode"] == (string)entity?["CarrierCode"]);
            return entity == null
                ? Results.Text(DriverApi.Reply($"{type} {id} not found").ToJsonString(), "application/json", statusCode: 404)
                : Json.Ok(Detail(store, entity, (string)carrier?["CarrierDescription"]));
        }

        /// <summary>Pages are numbered from 1; the answer's PageIndex is the next page, or -1 after the last.</summary>
        static JsonObject Paged(Store store, string type, IEnumerable<JsonObject> entities, int page, int size, string href)
        {
            var all = entities.ToList();
            page = Math.Max(page, 1);
            size = size > 0 ? size : int.Parse(store.Seed["ServerParameters"].AsObject().Str("PAGE_SIZE"));
            var answer = DriverApi.Page(store, type, all.Skip((page - 1) * size).Take(size), href);
            answer["TotalCount"] = all.Count;
            answer["PageIndex"] = page * size < all.Count ? page + 1 : -1;
            return answer;
        }

        static IEnumerable<JsonObject> InMonth(IEnumerable<JsonObject> entities, int month, int year) =>
            entities.Where(e => DateTime.TryParse((string)e["DepartureDate"], out var d) && d.Month == month && d.Year == year);

        static JsonArray Assignments(Store store, IEnumerable<JsonObject> entities) => DriverApi.Page(store, "", entities, "")["Assignments"].AsArray();

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("carrier/getTenderedOffers/{code}", (string code, HttpContext c, Store store) =>
                Json.Ok(DriverApi.Page(store, "Tendered", Visible(c, store).Where(e => Status(e, "Tendered")), c.Request.Path)));
            api.MapGet("carrier/getAcceptedOffers/{code}", (string code, HttpContext c, Store store) =>
                Json.Ok(DriverApi.Page(store, "Accepted", Visible(c, store).Where(e => Status(e, "TenderAccepted", "InTransit")), c.Request.Path)));

            api.MapGet("carrier/getOffersByMonth/{code}/{month:int}/{year:int}", (string code, int month, int year, HttpContext c, Store store) =>
                Json.Ok(Assignments(store, InMonth(Visible(c, store), month, year))));
            api.MapGet("employee/getOffersByMonth/{month:int}/{year:int}", (int month, int year, HttpContext c, Store store) =>
                Json.Ok(Assignments(store, InMonth(Visible(c, store), month, year))));

            // A load or trip the carrier declined answers too, with its status: its details reload after the decline.
            api.MapGet("carrier/getCarrierTenderedLoadDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Load", e => Status(e, "Tendered", "TenderRejected")));
            api.MapGet("carrier/getCarrierTenderedTripDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Trip", e => Status(e, "Tendered", "TenderRejected")));
            api.MapGet("carrier/getCarrierAcceptedLoadDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Load", e => Status(e, "TenderAccepted", "InTransit", "Completed", "TenderRejected")));
            api.MapGet("carrier/getCarrierAcceptedTripDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Trip", e => Status(e, "TenderAccepted", "InTransit", "Completed", "TenderRejected")));
            // The monthly schedule opens planned entities with the execution calls too.
            api.MapGet("employee/getExecutionLoadDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Load", e => true));
            api.MapGet("employee/getExecutionTripDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Trip", e => true));
            api.MapGet("employee/getPlannedLoadDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Load", e => Phase(e, "Planned")));
            api.MapGet("employee/getPlannedTripDetails/{id}", (string id, HttpContext c, Store store) => Detail(c, store, id, "Trip", e => Phase(e, "Planned")));

            api.MapGet("employee/getExecutionAssignments/{emp}/{page:int}/{size:int}", (string emp, int page, int size, HttpContext c, Store store) =>
                Json.Ok(Paged(store, "Execution", Visible(c, store).Where(e => Phase(e, "Execution")), page, size, c.Request.Path)));
            api.MapGet("employee/getPlannedAssignments/{emp}/{page:int}/{size:int}", (string emp, int page, int size, HttpContext c, Store store) =>
                Json.Ok(Paged(store, "Planned", Visible(c, store).Where(e => Phase(e, "Planned")), page, size, c.Request.Path)));

            api.MapPost("tender/acceptTender", (HttpContext c, Store store) => Respond(c, store, true));
            api.MapPost("tender/rejectTender", (HttpContext c, Store store) => Respond(c, store, false));

            api.MapGet("tender/getTenderRejectCodes", (string entityType, Store store) =>
                Json.Ok(Store.Array(store.Seed["ReasonCodes"]["TenderReject"].AsArray()
                    .Where(r => entityType == null || string.Equals((string)r["Level"], entityType, StringComparison.OrdinalIgnoreCase)))));

            api.MapGet("summary/getFreightCharge/{id}", (string id, HttpContext c, Store store) =>
            {
                // A trip's loads are named on its stops; such a load answers with its trip's charge.
                var entity = Visible(c, store).FirstOrDefault(e => Store.Id(e) == id || e["Stops"].AsArray().Any(s => (string)s["LoadID"] == id));
                if (entity == null)
                {
                    return Results.Text(DriverApi.Reply($"{id} not found").ToJsonString(), "application/json", statusCode: 404);
                }
                var inv = System.Globalization.CultureInfo.InvariantCulture;
                var total = decimal.Parse((string)entity["TotalFreightCharge"] ?? "0", inv);
                var fuel = Math.Round(total * 0.12m, 2);
                // TenderedModel: each figure an ItemModel {Name, Value}; Charges one {Name, Value} per charge line.
                JsonObject Item(string name, decimal value) => new JsonObject { ["Name"] = name, ["Value"] = value.ToString("0.00", inv) };
                return Json.Ok(new JsonObject
                {
                    ["LoadId"] = id,
                    ["Currency"] = (string)entity["Currency"],
                    ["TotalFreightCharge"] = total.ToString("0.00", inv),
                    ["Gross"] = Item("Gross", total - fuel),
                    ["Surcharge"] = Item("Surcharge", fuel),
                    ["Adjustment"] = Item("Adjustment", 0m),
                    ["Net"] = Item("Net", total),
                    ["Total"] = Item("Total", total),
                    ["Charges"] = new JsonArray(Item("Line haul", total - fuel), Item("Fuel surcharge", fuel))
                });
            });

            api.MapPost("trip/updateTractorNumber", async (HttpContext c, Store store) =>
            {
                var body = await Json.Body(c.Request);
                var entity = Visible(c, store).FirstOrDefault(e => Store.Id(e) == body.Str("entityID"));
                if (entity == null || string.IsNullOrWhiteSpace(body.Str("tractorNumber")))
                {
                    return Json.Ok(false);
                }
                entity["TractorNumber"] = body.Str("tractorNumber").Trim();
                return Json.Ok(true);
            });

            api.MapGet("search", (string entityType, int? pageIndex, string persona, string searchText, HttpContext c, Store store) =>
            {
                var text = searchText?.Trim() ?? "";
                var min = int.Parse(store.Seed["ServerParameters"].AsObject().Str("MIN_SEARCH_CHARS"));
                if (text.Length < min)
                {
                    return Results.Text(DriverApi.Reply($"Type at least {min} characters.").ToJsonString(), "application/json", statusCode: 400);
                }
                var driver = (string)User(c)["UserType"] == "Driver";
                var pool = driver
                    ? store.Entities.Where(e => e["Drivers"].AsArray().Any(d => (string)d == DriverApi.Code(c)) && (string)e["status"] != "Declined")
                    : Visible(c, store);
                bool Hit(string value) => value?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;
                var found = pool.Where(e => (entityType ?? "load").ToLowerInvariant() switch
                {
                    "trip" => (string)e["EntityType"] == "Trip" && Hit((string)e["TripID"]),
                    "refnum" => Hit((string)e["RefNumber"]?["ReferenceNumberValue"]),
                    "shipment" => e["Shipments"].AsArray().Any(s => Hit((string)s["ShipmentId"]) || Hit((string)s["ShipmentNumber"])),
                    _ => (string)e["EntityType"] == "Load" && Hit((string)e["LoadID"])
                });
                // The app's search pages by 20 (BasicSearchBaseViewModel.LIMIT), whatever PAGE_SIZE says.
                return Json.Ok(Paged(store, "Search", found, pageIndex ?? 1, 20, c.Request.Path));
            });
        }

        /// <summary>Accepts or rejects each tender of the list; only tendered entities change (an accepted one can still be
        /// declined), all or none.</summary>
        static async Task<IResult> Respond(HttpContext c, Store store, bool accept)
        {
            var body = await Json.Body(c.Request);
            var items = (body["items"] as JsonArray)?.Select(i => i.AsObject()).ToList() ?? new List<JsonObject> { body };
            var visible = Visible(c, store).ToList();
            var entities = items.Select(i => visible.FirstOrDefault(e => Store.Id(e) == i.Str("EntityID") && (Status(e, "Tendered") || !accept && Status(e, "TenderAccepted")))).ToList();
            if (items.Count == 0 || entities.Any(e => e == null))
            {
                return Results.Text(DriverApi.Reply("Only tendered loads and trips can be answered.").ToJsonString(), "application/json", statusCode: 400);
            }
            for (var n = 0; n < items.Count; n++)
            {
                entities[n]["CurrentOperationalStatus"] = accept ? "TenderAccepted" : "TenderRejected";
                entities[n]["TenderComments"] = items[n].Str("Comments");
                if (accept && !string.IsNullOrWhiteSpace(items[n].Str("TractorNumber")))
                {
                    entities[n]["TractorNumber"] = items[n].Str("TractorNumber");
                }
                if (!accept)
                {
                    entities[n]["RejectReason"] = items[n].Str("ReasonCodes");
                }
            }
            return Json.Ok(DriverApi.Reply("SUCCESS"));
        }
    }
}
