// A stand-in for the education / class-management server that RestAPI talks to, which can't be had
// here: a small HTTP server on 127.0.0.1 that answers the routes RestUris builds, computing each
// answer from the request and an in-memory state seeded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;

namespace EduServerStub
{
    public class EduState
    {
        public Enterprise enterprise;
        public List<Department> departments;
        public List<Group> groups;
        public List<Device> devices;
        public List<User> users;
        public List<ClassRoom> classes;
        public List<Course> courses;
        public List<PairedMember> pairedMembers;
        public List<CameraConfig> cameraConfigs;
        public List<UpgradeFile> upgradeFiles;
        public List<Live> lives = new List<Live>();
        public Dictionary<String, List<Object>> callHistory = new Dictionary<String, List<Object>>();
    }

    public class Enterprise { public String id, name, securityKey; }
    public class Department { public String id, name, parentId; }
    public class Group { public String id, name; public List<String> numbers; }
    public class Device { public String number, name, ip, departmentId; }
    public class User { public long id; public String externalUserId, cellPhone, callUri, sdkAccount; }
    public class ClassRoom
    {
        public String id, name, teacherDevUri, meetingId, conferenceNumber;
        public long ownerUserId;
        public List<String> raisedHands;
        public Live live;
    }
    public class Live { public String id, password, courseItemId, cloudConfNo, url; public bool started; }
    public class Course { public String id, cloudRoomNo; }
    public class PairedMember { public String id, userId, number, name; }
    public class CameraConfig { public String id, roomSn, platform, version; }
    public class UpgradeFile { public String file, platform, version; }

    public class LoginParam { public String enterpriseId, disPlayName, externalUserId; }
    public class AddPairedMemberBody { public String userId, number; }
    public class InviteBody { public String model; public List<String> numbers; }

    public sealed class EduServer : IAsyncDisposable
    {
        private static readonly JsonSerializerOptions mJson = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

        private readonly WebApplication mApp;

        public EduState State { get; }
        public String BaseUrl => mApp.Urls.First() + "/";

        private EduServer(WebApplication app, EduState state)
        {
            mApp = app;
            State = state;
        }

        // Listens on 127.0.0.1 at the port given, or at a free one for 0.
        public static async Task<EduServer> StartAsync(int port = 0)
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            String seed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            EduServer server = new EduServer(builder.Build(), JsonSerializer.Deserialize<EduState>(seed, mJson));
            server.mapRoutes();
            await server.mApp.StartAsync();
            return server;
        }

        public async ValueTask DisposeAsync()
        {
            await mApp.StopAsync();
            await mApp.DisposeAsync();
        }

        private static async Task<T> body<T>(HttpRequest request)
        {
            return JsonSerializer.Deserialize<T>(await new StreamReader(request.Body).ReadToEndAsync(), mJson);
        }

        private String newId(String prefix)
        {
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private Object tree(String parentId)
        {
            return State.departments.Where(d => d.parentId == parentId)
                .Select(d => new { d.id, d.name, children = tree(d.id) }).ToList();
        }

        private IResult members(String enterpriseId, IEnumerable<Device> found, int pageSize)
        {
            if (enterpriseId != State.enterprise.id) return Results.NotFound();
            List<Device> all = found.ToList();
            return Results.Ok(new { total = all.Count, devices = all.Take(pageSize).Select(d => new { d.number, d.name, d.ip }) });
        }

        private void mapRoutes()
        {
            EduState s = State;
            WebApplication app = mApp;
            String RoomUrl(HttpRequest request, String id) => "rtmp://" + request.Host + "/live/" + id;

            app.MapPut("/edu-svr/sdkLogin", async (HttpRequest request) =>
            {
                LoginParam p = await body<LoginParam>(request);
                User user = s.users.FirstOrDefault(u => u.externalUserId == p.externalUserId);
                if (user == null || p.enterpriseId != s.enterprise.id) return Results.NotFound();
                return Results.Ok(new
                {
                    userProfile = new { user.id, user.cellPhone },
                    user.callUri,
                    userDevice = new { displayName = p.disPlayName }
                });
            });
            app.MapGet("/edu-svr/deviceIp", (String deviceNum) =>
            {
                Device device = s.devices.FirstOrDefault(d => d.number == deviceNum);
                return device == null ? Results.NotFound() : Results.Ok(new { device.ip });
            });
            app.MapGet("/edu-svr/callHistory", (String model) =>
                Results.Ok(s.callHistory.TryGetValue(model ?? "", out List<Object> calls) ? calls : new List<Object>()));
            app.MapPost("/class-manage-svr/invite", async (HttpRequest request, String conferenceNumber) =>
            {
                InviteBody invite = await body<InviteBody>(request);
                ClassRoom room = s.classes.FirstOrDefault(c => c.conferenceNumber == conferenceNumber);
                if (room == null) return Results.Ok(new { errorCode = 404 });
                s.callHistory.TryAdd(invite.model ?? "", new List<Object>());
                s.callHistory[invite.model ?? ""].Add(new { conferenceNumber, className = room.name, invite.numbers });
                return Results.Ok(new { errorCode = 200 });
            });
            app.MapGet("/class-manage-svr/camera/version", (String deviceConfId) =>
            {
                CameraConfig config = s.cameraConfigs.FirstOrDefault(c => c.id == deviceConfId);
                return config == null ? Results.NotFound() : Results.Ok(new { config.platform, config.version });
            });
            app.MapPost("/class-manage-svr/camera/upgradeFile", (String file) =>
            {
                // An upgrade file is named "<platform>-<version>.<extension>".
                String name = Path.GetFileNameWithoutExtension(file ?? "");
                int dash = name.LastIndexOf('-');
                if (dash <= 0 || !Version.TryParse(name.Substring(dash + 1), out _)) return Results.BadRequest();
                UpgradeFile upload = new UpgradeFile { file = file, platform = name.Substring(0, dash), version = name.Substring(dash + 1) };
                s.upgradeFiles.Add(upload);
                return Results.Ok(new { upload.file, upload.platform, upload.version });
            });
            app.MapGet("/class-manage-svr/camera/latest", (String platform, String roomSn) =>
            {
                UpgradeFile latest = s.upgradeFiles.Where(f => f.platform == platform).OrderByDescending(f => Version.Parse(f.version)).FirstOrDefault();
                if (latest == null || !s.cameraConfigs.Any(c => c.roomSn == roomSn)) return Results.NotFound();
                return Results.Ok(new { latest.file, latest.platform, latest.version });
            });

            // Every route that carries a securityKey answers 401 for one that is not the enterprise's.
            RouteGroupBuilder secured = app.MapGroup("");
            secured.AddEndpointFilter(async (context, next) =>
                context.HttpContext.Request.Query["securityKey"] == s.enterprise.securityKey ? await next(context) : Results.Unauthorized());

            secured.MapGet("/edu-svr/role", (String classConfId, String devUri) =>
            {
                ClassRoom room = s.classes.FirstOrDefault(c => c.id == classConfId);
                if (room == null) return Results.NotFound();
                return Results.Ok(new { role = devUri == room.teacherDevUri ? "teacher" : "student" });
            });
            secured.MapGet("/edu-svr/cloudRoomNo", (String courseId) =>
            {
                Course course = s.courses.FirstOrDefault(c => c.id == courseId);
                return course == null ? Results.NotFound() : Results.Ok(new { roomNo = course.cloudRoomNo });
            });
            secured.MapPut("/edu-svr/clearHands", (String classConfId, String meetingId) =>
            {
                ClassRoom room = s.classes.FirstOrDefault(c => c.id == classConfId && c.meetingId == meetingId);
                if (room == null) return Results.NotFound();
                room.raisedHands.Clear();
                return Results.Ok();
            });
            secured.MapPost("/edu-svr/verify", async (HttpRequest request, String classConfId, String liveVideoId) =>
            {
                Live live = s.classes.FirstOrDefault(c => c.id == classConfId)?.live;
                if (live == null || live.id != liveVideoId) return Results.NotFound();
                String password = await new StreamReader(request.Body).ReadToEndAsync();
                if (password != live.password) return Results.Unauthorized();
                return Results.Ok(new { liveVideoId, url = RoomUrl(request, liveVideoId) });
            });
            secured.MapPost("/edu-svr/bindSdkAccount", (String sdkAccount, String userId) =>
            {
                User user = s.users.FirstOrDefault(u => u.id.ToString() == userId);
                if (user == null) return Results.NotFound();
                user.sdkAccount = sdkAccount;
                return Results.Ok();
            });
            secured.MapPost("/class-manage-svr/live", (HttpRequest request, String courseItemId, String cloudConfNo) =>
            {
                Live live = new Live { id = newId("live"), courseItemId = courseItemId, cloudConfNo = cloudConfNo };
                live.url = RoomUrl(request, live.id);
                s.lives.Add(live);
                return Results.Ok(new { live.id, live.url });
            });
            secured.MapPost("/class-manage-svr/live/control", (String courseItemId, String cloudConfNo, bool isStart) =>
            {
                Live live = s.lives.FirstOrDefault(l => l.courseItemId == courseItemId && l.cloudConfNo == cloudConfNo);
                if (live == null) return Results.NotFound();
                live.started = isStart;
                return Results.Ok();
            });
            secured.MapGet("/class-manage-svr/departmentTree", (String enterpriseId) =>
                enterpriseId != s.enterprise.id ? Results.NotFound()
                    : Results.Ok(new { s.enterprise.id, s.enterprise.name, children = tree(null) }));
            secured.MapGet("/class-manage-svr/members/department", (String enterpriseId, String departmentId, int pageSize) =>
                members(enterpriseId, s.devices.Where(d => d.departmentId == departmentId), pageSize));
            secured.MapGet("/class-manage-svr/members/group", (String enterpriseId, String groupId, int pageSize) =>
                members(enterpriseId, s.devices.Where(d => s.groups.Any(g => g.id == groupId && g.numbers.Contains(d.number))), pageSize));
            secured.MapGet("/class-manage-svr/members/search", (String enterpriseId, String condition, int pageSize) =>
                members(enterpriseId, s.devices.Where(d => d.name.Contains(condition ?? "") || d.number.Contains(condition ?? "")), pageSize));
            secured.MapGet("/class-manage-svr/pairedMembers", (String userId) =>
                !s.users.Any(u => u.id.ToString() == userId) ? Results.Ok(new { errorCode = 404 })
                    : Results.Ok(new { errorCode = 200, members = s.pairedMembers.Where(m => m.userId == userId).Select(m => new { m.id, m.number, m.name }) }));
            secured.MapPost("/class-manage-svr/pairedMembers", async (HttpRequest request) =>
            {
                AddPairedMemberBody add = await body<AddPairedMemberBody>(request);
                Device device = s.devices.FirstOrDefault(d => d.number == add.number);
                if (device == null || !s.users.Any(u => u.id.ToString() == add.userId)) return Results.Ok(new { errorCode = 404 });
                s.pairedMembers.Add(new PairedMember { id = newId("pm"), userId = add.userId, number = device.number, name = device.name });
                return Results.Ok(new { errorCode = 200 });
            });
            secured.MapDelete("/class-manage-svr/pairedMembers", async (HttpRequest request) =>
            {
                List<String> ids = await body<List<String>>(request);
                s.pairedMembers.RemoveAll(m => ids.Contains(m.id));
                return Results.Ok(new { errorCode = 200 });
            });
            secured.MapGet("/class-manage-svr/quickClasses", (String enterpriseId, String userId) =>
                enterpriseId != s.enterprise.id ? Results.NotFound()
                    : Results.Ok(new { classes = s.classes.Where(c => c.ownerUserId.ToString() == userId).Select(c => new { c.id, c.name, c.conferenceNumber }) }));
        }
    }
}
