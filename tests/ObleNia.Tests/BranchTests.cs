/*
 * Tests branch management through the fluent client.Branches() builders for create, update,
 * delete, query, nearby search and streaming. It also uses the lower-level Branches service and
 * the raw PublicApi calls of GetUnderlyingClient(). Each test starts its own server, seeds
 * branches with the Branch helper, and checks both the returned objects and what a later read or
 * list shows. Builders check required fields before sending, while server failures reach the
 * caller either directly or wrapped in CalrezoOperationException. Each test therefore asserts the
 * exact exception type and, where wrapped, the inner one.
 */
using System.Text.Json;
using ObleNia.Exceptions;
using ObleNia.Models;

namespace ObleNia.Tests;

public class BranchTests
{
    /// <summary>
    /// Small byte array reused as the content of every image upload in these tests.
    /// </summary>
    private static readonly byte[] Png = [0x89, 0x50, 0x4E, 0x47, 1, 2, 3];

    /// <summary>
    /// With the default coordinates every seeded branch sits at the same point, unless a test
    /// passes its own, as the list and nearby tests do.
    /// </summary>
    private static BranchRequest Branch(string ivId, double lat = 24.71, double lon = 46.67) =>
        new() { IvId = ivId, NameEn = $"Branch {ivId}", NameAr = $"فرع {ivId}", Location = new Location { Lat = lat, Lon = lon } };

    [Fact]
    public async Task Create_a_branch_with_the_builder_and_the_service()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        // The builder sets status Published and closes Friday; the created branch is checked for
        // Friday closed and a count of four working-hours periods.
        var olaya = await client.Branches().Create()
            .WithId("olaya").WithName("Olaya", "العليا").AtLocation(24.69, 46.68)
            .WithEmail("olaya@shop.test").WithStatus(BranchStatus.Published).AsActive()
            .WithWorkingHours(w => w.StandardBusinessHours().ClosedOn(DayOfWeek.Friday))
            .WithMapsIds("g-1", "a-1")
            .ExecuteAsync();
        var built = new BranchRequestBuilder<BranchRequest>()
            .WithIvId("malaz").WithNameEn("Malaz").WithNameAr("الملز").WithLocation(24.66, 46.73).Build();
        // A request built by BranchRequestBuilder without a status comes back with status New.
        var malaz = await client.GetUnderlyingClient().Branches.CreateAsync(built);

        Assert.Equal(("Olaya", "Published", "g-1", true), (olaya.NameEn, olaya.Status, olaya.GoogleMapsId, olaya.WorkingHours!.Friday!.Closed));
        Assert.Equal(4, olaya.WorkingHoursPeriods!.Count);
        Assert.Equal(("الملز", 24.66, "New"), (malaz.NameAr, malaz.Location.Lat, malaz.Status));
        // Creating olaya again through the builder fails with CalrezoOperationException, whose
        // inner exception is the server's CalrezoConflictException.
        var again = await Assert.ThrowsAsync<CalrezoOperationException>(() =>
            client.Branches().Create().WithId("olaya").WithName("Again", "مرة").AtLocation(1, 1).ExecuteAsync());
        Assert.IsType<CalrezoConflictException>(again.InnerException);
    }

    [Fact]
    public async Task Create_checks_id_names_and_location_before_sending()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();

        // A missing id, missing names or missing location each throw CalrezoValidationException
        // directly, without wrapping.
        await Assert.ThrowsAsync<CalrezoValidationException>(() =>
            client.Branches().Create().WithName("No id", "بلا").AtLocation(1, 1).ExecuteAsync());
        await Assert.ThrowsAsync<CalrezoValidationException>(() =>
            client.Branches().Create().WithId("noname").AtLocation(1, 1).ExecuteAsync());
        await Assert.ThrowsAsync<CalrezoValidationException>(() =>
            client.Branches().Create().WithId("nowhere").WithName("Nowhere", "لا").ExecuteAsync());
        // Calling WithEmail twice with bad values records the error twice; the error dictionary
        // joins both under the email key with "; ", and the failure arrives wrapped in
        // CalrezoOperationException.
        var twice = await Assert.ThrowsAsync<CalrezoOperationException>(() =>
            client.Branches().Create().WithId("twice").WithName("Twice", "مرتين").AtLocation(1, 1).WithEmail("a").WithEmail("b").ExecuteAsync());
        Assert.Equal("Invalid email format; Invalid email format", Assert.IsType<CalrezoValidationException>(twice.InnerException).ToDictionary()["email"]);
        // CreateWithImagesAsync rejects a null location here and 21 photos in the next call, both
        // with CalrezoValidationException.
        await Assert.ThrowsAsync<CalrezoValidationException>(() =>
            client.GetUnderlyingClient().Branches.CreateWithImagesAsync(new BranchMultipartRequest { IvId = "x", NameEn = "X", NameAr = "س", Location = null! }));
        await Assert.ThrowsAsync<CalrezoValidationException>(() => client.GetUnderlyingClient().Branches.CreateWithImagesAsync(new BranchMultipartRequest
            { IvId = "x", NameEn = "X", NameAr = "س", Photos = Enumerable.Range(0, 21).Select(i => FileUpload.FromBytes(Png, $"{i}.png")).ToList() }));
        // A total of 0 confirms that none of the refused requests created a branch.
        Assert.Equal(0, (await client.GetUnderlyingClient().Branches.ListAsync(new BranchListRequest())).Pagination!.Total);
    }

    [Fact]
    public void The_builder_reports_each_custom_error_once_and_by_field()
    {
        // Sunday with only an opening time yields exactly one error, keyed by the field Sunday.
        var ex = Assert.Throws<CalrezoValidationException>(() => new BranchRequestBuilder<BranchRequest>()
            .WithIvId("BX-1").WithNameEn("Malqa").WithNameAr("الملقا").WithLocation(24.1, 46.1)
            .WithWorkingHours(new WorkingHours { Sunday = new DaySchedule { Open = "08:00" } }).Build());
        // A missing NameEn is reported under the field name NameEn.
        var missingName = Assert.Throws<CalrezoValidationException>(() => new BranchRequestBuilder<BranchRequest>()
            .WithIvId("BX-2").WithNameAr("الملقا").WithLocation(24.1, 46.1).Build());

        Assert.Equal("Sunday", Assert.Single(ex.ValidationErrors).Field);
        Assert.Single(ex.GetFieldErrors("Sunday"));
        Assert.True(missingName.HasFieldError("NameEn"));
    }

    [Fact]
    public async Task Create_a_branch_with_image_files_and_bytes()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var path = Path.Combine(Path.GetTempPath(), $"hero-{Guid.NewGuid():N}.jpg");
        await File.WriteAllBytesAsync(path, Png);

        // Four uploads fill hero, banner and two photos in that order; the server keeps the base
        // name and adds a suffix after an underscore, so names are checked with StartsWith.
        var fromFiles = await client.Branches().Create().WithId("files").WithName("Files", "ملفات").AtLocation(21.5, 39.2)
            .WithImageFiles(FileUpload.FromFile(path), FileUpload.FromBytes(Png, "banner.png"),
                FileUpload.FromBytes(Png, "p1.webp"), FileUpload.FromBytes(Png, "p2.gif"))
            .ExecuteAsync();
        // A null second entry leaves the banner unset, so the three entries after it all become
        // photos.
        var fromBytes = await client.Branches().Create().WithId("bytes").WithName("Bytes", "بايت").AtLocation(21.5, 39.2)
            .WithImageBytes((Png, "hero.png"), null, (Png, "a.png"), (Png, "b.png"), (Png, "c.png"))
            .ExecuteAsync();
        // WithImageFilesAsync is awaited to get the builder back before ExecuteAsync; the hero and
        // the one photo come from the same path, and the null leaves no banner.
        var fromPaths = await (await client.Branches().Create().WithId("paths").WithName("Paths", "مسارات").AtLocation(21.5, 39.2)
            .WithImageFilesAsync(path, null, path)).ExecuteAsync();

        Assert.StartsWith(Path.GetFileNameWithoutExtension(path), fromFiles.HeroImage);
        Assert.StartsWith("banner_", fromFiles.BannerImage);
        Assert.Equal(2, fromFiles.Photos!.Count);
        Assert.Equal((3, null), (fromBytes.Photos!.Count, fromBytes.BannerImage));
        Assert.Single(fromPaths.Photos!);
        // A .txt name is refused, and so is content one byte over 10 MiB.
        Assert.Throws<ArgumentException>(() => client.Branches().Create().WithImageFiles(FileUpload.FromBytes(Png, "notes.txt")));
        Assert.Throws<ArgumentException>(() => client.Branches().Create().WithImageBytes((new byte[10 * 1024 * 1024 + 1], "big.png")));
        // The temporary file is removed only after every call that reads it.
        File.Delete(path);
    }

    [Fact]
    public async Task Get_a_branch()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        await branches.CreateAsync(Branch("north"));
        await branches.CreateAsync(Branch("south"));

        var south = await branches.GetByIvIdAsync("south");
        // The raw call returns the JSON body, where the name is under name_en.
        var raw = await client.GetUnderlyingClient().PublicApi.GetV1Branches2Async("north");

        Assert.Equal(("south", "Branch south", 24.71), (south.IvId, south.NameEn, south.Location.Lat));
        Assert.Equal("Branch north", raw.GetProperty("name_en").GetString());
        // An unknown id throws CalrezoNotFoundException with the id in its message.
        var missing = await Assert.ThrowsAsync<CalrezoNotFoundException>(() => branches.GetByIvIdAsync("west"));
        Assert.Contains("west", missing.Message);
    }

    [Fact]
    public async Task Update_a_branch_as_json()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        await branches.CreateAsync(Branch("east"));
        await branches.CreateAsync(Branch("west"));

        // By default the update builder fetches the current branch first, so fields not set here,
        // such as the location, are carried over.
        var east = await client.Branches().Update("east").WithName("East 2", "الشرق 2").Deactivate()
            .WithStatus(BranchStatus.Published).WithEmail("east@shop.test").ExecuteAsync();
        var request = Branch("west");
        request.NameEn = "West 2";
        var west = await branches.UpdateAsync("west", request);
        // An update that sets nothing returns the same Updated time as the previous update of
        // west.
        var unchanged = await client.Branches().Update("west").ExecuteAsync();
        // Even without fetching the current branch, the email set earlier and the location remain
        // after only the names change.
        var blind = await client.Branches().Update("east").WithoutFetchingCurrent().WithName("East 3", "الشرق 3").ExecuteAsync();

        Assert.Equal(("East 2", false, "Published", "east@shop.test", 24.71), (east.NameEn, east.Active, east.Status, east.Email, east.Location.Lat));
        Assert.Equal("West 2", (await branches.GetByIvIdAsync("west")).NameEn);
        Assert.Equal(west.Updated, unchanged.Updated);
        Assert.Equal(("East 3", "east@shop.test", 24.71), (blind.NameEn, blind.Email, blind.Location.Lat));
        // A missing branch is wrapped: CalrezoOperationException with CalrezoNotFoundException
        // inside.
        var missing = await Assert.ThrowsAsync<CalrezoOperationException>(() =>
            client.Branches().Update("nowhere").WithName("N", "ن").ExecuteAsync());
        Assert.IsType<CalrezoNotFoundException>(missing.InnerException);
    }

    [Fact]
    public async Task Replace_branch_images()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var created = await client.Branches().Create().WithId("gallery").WithName("Gallery", "معرض").AtLocation(24.7, 46.7)
            .WithEmail("g@shop.test").WithImageBytes((Png, "old.png"), (Png, "oldbanner.png"), (Png, "old1.png"), (Png, "old2.png"))
            .ExecuteAsync();

        // Only the hero and the photos are replaced; the banner and email from creation stay, and
        // all three photos come from the new uploads.
        var updated = await client.Branches().Update("gallery").UpdateHeroImage(FileUpload.FromBytes(Png, "new.jpg"))
            .UpdatePhotos(FileUpload.FromBytes(Png, "n1.png"), FileUpload.FromBytes(Png, "n2.png"), FileUpload.FromBytes(Png, "n3.png"))
            .ExecuteAsync();
        // Sending only names and a banner replaces the banner and keeps the hero set by the
        // previous update.
        var typed = await client.GetUnderlyingClient().Branches.UpdateWithImagesAsync("gallery",
            new BranchMultipartRequest { NameEn = "Gallery 2", NameAr = "معرض 2", BannerImage = FileUpload.FromBytes(Png, "nb.webp") });

        Assert.StartsWith("new_", updated.HeroImage);
        Assert.Equal((created.BannerImage, "g@shop.test", 3), (updated.BannerImage, updated.Email, updated.Photos!.Count));
        Assert.All(updated.Photos, p => Assert.StartsWith("n", p));
        Assert.Equal(("Gallery 2", updated.HeroImage), (typed.NameEn, typed.HeroImage));
        Assert.StartsWith("nb_", typed.BannerImage);
        // UpdatePhotos with no files throws ArgumentException.
        Assert.Throws<ArgumentException>(() => client.Branches().Update("gallery").UpdatePhotos());
    }

    [Fact]
    public async Task Delete_a_branch()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        await branches.CreateAsync(Branch("one"));
        await branches.CreateAsync(Branch("two"));
        await branches.CreateAsync(Branch("three"));

        // The builder reports the delete as true, and the service call removes two, leaving only
        // three; deleting one again is not found.
        Assert.True(await client.Branches().Delete("one").ExecuteAsync());
        await branches.DeleteAsync("two");

        var left = await branches.ListAsync(new BranchListRequest());
        Assert.Equal(["three"], left.Branches.Select(b => b.IvId));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() => client.Branches().Delete("one").ExecuteAsync());
    }

    [Fact]
    public async Task List_and_filter_branches()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        foreach (var (id, lat, lon) in new[] { ("riyadh-1", 24.71, 46.67), ("riyadh-2", 24.75, 46.70), ("riyadh-3", 24.68, 46.72), ("jeddah-1", 21.54, 39.17) })
        {
            var request = Branch(id, lat, lon);
            // riyadh-3 is Pending and the others are Published; riyadh-2 is then deactivated,
            // which affects ActiveOnly but not the status filter.
            request.Status = id == "riyadh-3" ? BranchStatus.Pending : BranchStatus.Published;
            await branches.CreateAsync(request);
        }
        await client.Branches().Update("riyadh-2").Deactivate().ExecuteAsync();

        // Published branches matching riyadh are riyadh-1 and riyadh-2 sorted by name_en; riyadh-3
        // drops out because it is Pending.
        var page = await client.Branches().Query().SearchFor("riyadh").WithStatus(BranchStatus.Published).OrderBy("name_en").Take(5).ExecuteAsync();
        // The active branches are riyadh-1, riyadh-3 and jeddah-1; newest first gives jeddah-1,
        // riyadh-3, riyadh-1, so page 2 of size 2 holds riyadh-1, with total 3, 2 pages, HasPrev
        // true and HasNext false.
        var active = await client.Branches().Query().ActiveOnly().OrderBy("-created").Page(2).Take(2).ExecuteAsync();
        // Within radius 50 of this point only jeddah-1 is found.
        var near = await client.Branches().Query().NearLocation(21.5, 39.2, 50).ExecuteAsync();

        Assert.Equal(["riyadh-1", "riyadh-2"], page.Branches.Select(b => b.IvId));
        Assert.Equal(["riyadh-1"], active.Branches.Select(b => b.IvId));
        Assert.Equal((2, 3, 2, false, true), (active.Pagination!.Page, active.Pagination.Total, active.Pagination.TotalPages, active.Pagination.HasNext, active.Pagination.HasPrev));
        Assert.Equal(["jeddah-1"], near.Branches.Select(b => b.IvId));
        // A limit above 100 is rejected by validation.
        await Assert.ThrowsAsync<CalrezoValidationException>(() => branches.ListAsync(new BranchListRequest { Limit = 101 }));
    }

    [Fact]
    public async Task Enumerate_all_branches_page_by_page()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        for (var i = 1; i <= 5; i++)
        {
            await branches.CreateAsync(Branch($"b{i}"));
        }

        var all = new List<string>();
        // Limit 2 over five branches takes three pages of 2, 2 and 1; ListAllAsync follows them
        // and yields the branches in creation order.
        await foreach (var branch in branches.ListAllAsync(new BranchListRequest { Limit = 2, Sort = "created" }))
        {
            all.Add(branch.IvId);
        }

        Assert.Equal(["b1", "b2", "b3", "b4", "b5"], all);
        // The Limit 0 error appears only once enumeration starts, so the assertion iterates inside
        // the lambda.
        await Assert.ThrowsAsync<CalrezoValidationException>(async () =>
        {
            await foreach (var _ in branches.ListAllAsync(new BranchListRequest { Limit = 0 })) { }
        });
    }

    [Fact]
    public async Task Find_branches_near_a_point()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        await branches.CreateAsync(Branch("olaya", 24.69, 46.68));
        await branches.CreateAsync(Branch("malaz", 24.66, 46.73));
        await branches.CreateAsync(Branch("kharj", 24.15, 47.31));

        // Within radius 10 olaya and malaz are found but not kharj, and at 100 all three are; the
        // order is not fixed, so ids are sorted before comparing.
        var close = await client.Branches().FindNearby(24.7, 46.7).WithinRadius(10).ExecuteAsync();
        var wide = await branches.FindNearbyAsync(24.7, 46.7, 100);

        Assert.Equal(["malaz", "olaya"], close.Select(b => b.IvId).Order());
        Assert.Equal(3, wide.Count);
        // A radius of 0 throws ArgumentOutOfRangeException.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => branches.FindNearbyAsync(24.7, 46.7, 0));
    }

    [Fact]
    public async Task Stream_branches_through_processors()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        for (var i = 1; i <= 6; i++)
        {
            await branches.CreateAsync(Branch($"s{i}"));
        }
        await client.Branches().Update("s2").Deactivate().ExecuteAsync();

        // A concurrent bag holds the ids because the processor may run on several branches at
        // once; the ids are sorted before comparing.
        var seen = new System.Collections.Concurrent.ConcurrentBag<string>();
        // Filtering leaves s1, s4, s5 and s6, since s2 is inactive and s3 is excluded, and the
        // assertion shows Take(3) keeps s4 to s6. The throw for s4 counts as one error, while the
        // other two still succeed and the run is not cancelled.
        var result = await client.Branches().Stream().ActiveOnly().Where(b => b.IvId != "s3").Take(3)
            .Process(b => { seen.Add(b.IvId); return b.IvId == "s4" ? throw new InvalidOperationException("boom") : Task.CompletedTask; })
            .ProcessAllAsync();

        Assert.Equal(["s4", "s5", "s6"], seen.Order());
        Assert.Equal((2, 1, false), (result.SuccessCount, result.ErrorCount, result.WasCancelled));
        // A concurrency of 0 throws ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => client.Branches().Stream().WithConcurrency(0));
    }

    [Fact]
    public async Task Set_branch_working_hours()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var branches = client.GetUnderlyingClient().Branches;
        await branches.CreateAsync(Branch("hours"));

        // The raw call takes an anonymous object with lower-case day names; a day gives either one
        // open and close pair or a list of periods, and a closed day gives none.
        await client.GetUnderlyingClient().PublicApi.PutBranchesWorkingHoursAsync("hours", new
        {
            monday = new { open = "09:00", close = "17:30", closed = false },
            thursday = new { closed = false, periods = new[] { new { open = "12:00", close = "16:00" }, new { open = "18:00", close = "23:00" } } },
            friday = new { closed = true }
        });

        var branch = await branches.GetByIvIdAsync("hours");
        Assert.Equal(("09:00", true), (branch.WorkingHours!.Monday!.Open, branch.WorkingHours.Friday!.Closed));
        // Each period is split into hours and minutes: Monday 09:00 to 17:30 becomes (9, 17, 30),
        // Thursday's two periods follow, and the closed Friday adds none.
        Assert.Equal([("Monday", 9, 17, 30), ("Thursday", 12, 16, 0), ("Thursday", 18, 23, 0)],
            branch.WorkingHoursPeriods!.Select(p => (p.WeekDay, p.OpenHour, p.CloseHour, p.CloseMinute)));
        await Assert.ThrowsAsync<CalrezoNotFoundException>(() =>
            client.GetUnderlyingClient().PublicApi.PutBranchesWorkingHoursAsync("nowhere", new { monday = new { closed = true } }));
    }

    [Fact]
    public async Task Bulk_create_branches_raw()
    {
        var server = await StandInServer.StartAsync();
        await using var client = await server.ClientAsync();
        var api = client.GetUnderlyingClient().PublicApi;
        await client.GetUnderlyingClient().Branches.CreateAsync(Branch("taken"));

        // The third entry reuses an existing id and has no location, so it lands in failed while
        // the first two are still created.
        var result = await api.PostBranchesBulkAsync(new
        {
            branches = new object[]
            {
                new { iv_id = "bulk-1", name_en = "Bulk 1", name_ar = "١", location = new { lat = 24.1, lon = 46.1 } },
                new { iv_id = "bulk-2", name_en = "Bulk 2", name_ar = "٢", location = new { lat = 24.2, lon = 46.2 } },
                new { iv_id = "taken", name_en = "Again", name_ar = "٣" }
            }
        });

        Assert.Equal(["bulk-1", "bulk-2"], result.GetProperty("created").EnumerateArray().Select(e => e.GetString()));
        Assert.Equal("taken", result.GetProperty("failed")[0].GetProperty("iv_id").GetString());
        // Searching for bulk matches only the two created entries.
        var listed = await api.GetV1BranchesAsync(search: "bulk");
        Assert.Equal(2, listed.GetProperty("pagination").GetProperty("total").GetInt32());
        Assert.Equal(24.2, (await client.GetUnderlyingClient().Branches.GetByIvIdAsync("bulk-2")).Location.Lat);
    }
}
