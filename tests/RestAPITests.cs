/*
 * Runs the RestAPI client end to end against an in-process EduServer stub and records every
 * callback it fires through a DispatchProxy. xUnit builds a fresh instance for each test. It calls
 * InitializeAsync to start the stub and build a client, then DisposeAsync to stop the stub. Each
 * request goes through call, which fires the request and blocks until the next callback is taken
 * from the recorder's queue, so callbacks are consumed one per request in arrival order. Tests
 * that need missing or malformed replies rebuild the client against serveOnce, a one-shot
 * listener, or against a loopback port expected to refuse connections.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using EduServerStub;
using VellaLix.Module.RestAPI;
using Xunit;

namespace VellaLix.Tests
{
    // Records each callback: its name, its response and its result.
    public class Recorder : DispatchProxy
    {
        /// <summary>
        /// Thread-safe queue filled from whatever thread the client raises callbacks on. call takes
        /// from it with a timeout, so the test thread can wait for replies that arrive
        /// asynchronously.
        /// </summary>
        public readonly BlockingCollection<(String name, Object response, RestAPIResults result)> calls = new();

        /// <summary>
        /// Assumes every recorded callback takes the response first and a RestAPIResults second. A
        /// callback of any other shape would throw here on the index or the cast.
        /// </summary>
        protected override Object Invoke(MethodInfo method, Object[] args)
        {
            calls.Add((method.Name, args[0], (RestAPIResults)args[1]));
            return null;
        }
    }

    public class RestAPITests : IAsyncLifetime
    {
        /// <summary>
        /// The API key the stub accepts. Tests pass the literal "wrong" instead to get Unauthorized
        /// from GetEduRole, or ServerError from AddPairedMember.
        /// </summary>
        private const String Key = "sk-riverside";
        private EduServer mServer;
        private Recorder mRecorder;
        /// <summary>
        /// The Provision the client fills in at sign-in. Each create replaces it, so assertions
        /// always read the one that belongs to the current mApi.
        /// </summary>
        private Provision mProvision;
        private RestAPI mApi;

        public async Task InitializeAsync()
        {
            mServer = await EduServer.StartAsync();
            mApi = create(mServer.BaseUrl);
        }

        public async Task DisposeAsync()
        {
            await mServer.DisposeAsync();
        }

        private RestAPI create(String serverUrl)
        {
            // create replaces the recorder, the provision and the client together. Callbacks from
            // a client built earlier land in a recorder that no test reads any more.
            IRestAPICallbacks callbacks = DispatchProxy.Create<IRestAPICallbacks, Recorder>();
            // DispatchProxy.Create returns a Recorder instance typed as the interface. Casting
            // through Object reaches its calls queue.
            mRecorder = (Recorder)(Object)callbacks;
            // deviceType 3 feeds the fallback uri built at sign-in. For example, user id 1002
            // becomes "1002.3".
            mProvision = new Provision { deviceType = 3 };
            return new RestAPI(serverUrl, mProvision, callbacks);
        }

        // Makes the call, then waits for its callback.
        private (Object response, RestAPIResults result) call(String callback, Action request)
        {
            request();
            // TryTake waits up to 10000 ms and fails with the expected callback's name if nothing
            // arrived.
            Assert.True(mRecorder.calls.TryTake(out var recorded, 10000), callback + " never came");
            // The queue is FIFO and each call takes exactly one entry, so checking the name
            // catches a callback that belongs to a different request.
            Assert.Equal(callback, recorded.name);
            return (recorded.response, recorded.result);
        }

        // A server of the test's own that answers one request with 200 and the body given.
        private static String serveOnce(String body)
        {
            // Binding port 0 lets the OS pick a free port, which is read back from LocalEndpoint.
            // The probe is then stopped so HttpListener can take that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            String url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // HttpListener prefixes must end in a slash, which the url built above does.
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Serves exactly one request with the default 200 status, then stops. A second request
            // to the same url gets no answer, so tests that need two replies call serveOnce twice.
            Task.Run(async () =>
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                context.Response.Close();
                listener.Stop();
            });
            return url;
        }

        private void signIn(String externalUserId)
        {
            // Enterprise "ent-1", display name "Room PC" and device type 3 stay fixed; only the
            // external user id varies.
            Assert.Equal(RestAPIResults.NoError, call("onRestEduSdkLoginResult", () => mApi.sdkEduLogin("ent-1", "Room PC", externalUserId, 3)).result);
        }

        [Fact]
        public void SignInFillsProvisionAndLoginRequest()
        {
            var (response, result) = call("onRestEduSdkLoginResult", () => mApi.sdkEduLogin("ent-1", "Room PC", "t-li", 3));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("+86-13800000000", ((LoginResponse)response).userProfile.cellPhone);
            // A successful login copies the server's user data into the Provision given to the
            // constructor, so the test reads it from mProvision.
            Assert.Equal("1001", mProvision.id);
            Assert.Equal("1001@edu", mProvision.uri);
            Assert.Equal("Room PC", mProvision.displayName);
            Assert.Equal("1.0.0.0", mProvision.softwareVersion);
            // The model is the account with "Win" appended: 13800000000 gives 13800000000Win.
            // GetEduCallHistory later depends on this value.
            Assert.Equal("13800000000", mApi.loginRequest.account);
            Assert.Equal("13800000000Win", mApi.loginRequest.model);
            // A second sign-in as another user overwrites loginRequest. The account from the
            // earlier login is not kept.
            signIn("p-zhao");
            Assert.Equal("", mApi.loginRequest.account);
        }

        [Fact]
        public void SignInWithoutServerCallUriBuildsOneFromUserAndDeviceType()
        {
            signIn("s-wang");
            // With no call uri from the server, the uri is the user id, a dot and the provision's
            // deviceType: 1002 and 3 give "1002.3".
            Assert.Equal("1002.3", mProvision.uri);
        }

        [Fact]
        public void GetEduRoleTellsTheTeacherDevice()
        {
            var (response, result) = call("onRestGetEduRoleResult", () => mApi.GetEduRole(Key, "class-1", "1001@edu"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("teacher", ((EduRoleResponse)response).role);
        }

        [Fact]
        public void GetHYCloudRoomNoAnswersTheCoursesRoom()
        {
            var (response, result) = call("onRestGetEduHYCloudRoomNoResult", () => mApi.GetHYCloudRoomNo(Key, "course-1"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("700100", ((EduHYCloudRoomNoResponse)response).roomNo);
        }

        [Fact]
        public void GetDeviceIpByDNAnswersTheDevicesIp()
        {
            var (response, result) = call("onRestGetEduDeviceIpByDNResult", () => mApi.GetDeviceIpByDN("8002"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("192.0.2.12", ((EduDeviceIpByDNResponse)response).ip);
        }

        [Fact]
        public void ClearHandsEmptiesTheClassesRaisedHands()
        {
            var (response, result) = call("onRestClearHandsResult", () => mApi.ClearHands(Key, "class-1", "meet-1"));
            Assert.Equal(RestAPIResults.NoError, result);
            // ClearHands reports success with a null response, so its effect is checked in the
            // stub's state instead.
            Assert.Null(response);
            Assert.Empty(mServer.State.classes[0].raisedHands);
        }

        [Fact]
        public void VerifyAcceptsTheLivesPasswordOnly()
        {
            var (response, result) = call("onRestVerifyResult", () => mApi.Verify(Key, "class-1", "live-1", "pw-1234"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("live-1", ((VerifyResponse)response).liveVideoId);
            // The same call with a wrong password maps to Unauthorized.
            Assert.Equal(RestAPIResults.Unauthorized, call("onRestVerifyResult", () => mApi.Verify(Key, "class-1", "live-1", "wrong")).result);
        }

        [Fact]
        public void VerifySuccessWithEmptyBodyGivesNullResponse()
        {
            // A 200 reply with an empty body still counts as success and gives a null response. A
            // body that is not JSON gives ServerError instead.
            mApi = create(serveOnce(""));
            var (response, result) = call("onRestVerifyResult", () => mApi.Verify(Key, "class-1", "live-1", "pw-1234"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Null(response);
        }

        [Fact]
        public void EduBindSdkAccountBindsItToTheUser()
        {
            Assert.Equal(RestAPIResults.NoError, call("onRestEduBindSdkAccountResult", () => mApi.EduBindSdkAccount(Key, "sdk-77", "1002")).result);
            // Index 1 in the stub's user list is the user bound here, id 1002.
            Assert.Equal("sdk-77", mServer.State.users[1].sdkAccount);
        }

        [Fact]
        public void EduCreateLiveAnswersTheLivesIdAndAddress()
        {
            var (response, result) = call("onRestEduCreateLiveResult", () => mApi.EduCreateLive(Key, "item-1", "700100"));
            Assert.Equal(RestAPIResults.NoError, result);
            LiveInfoResponse live = (LiveInfoResponse)response;
            Assert.EndsWith("/live/" + live.id, live.url);
        }

        [Fact]
        public void EduLiveControlStartsAndStopsTheLive()
        {
            // The live has to exist before EduLiveControl can toggle it; lives[0] is that live.
            call("onRestEduCreateLiveResult", () => mApi.EduCreateLive(Key, "item-1", "700100"));
            Assert.Equal(RestAPIResults.NoError, call("onRestEduLiveControlResult", () => mApi.EduLiveControl(Key, "item-1", "700100", true)).result);
            Assert.True(mServer.State.lives[0].started);
            call("onRestEduLiveControlResult", () => mApi.EduLiveControl(Key, "item-1", "700100", false));
            Assert.False(mServer.State.lives[0].started);
        }

        [Fact]
        public void GetDepartmentTreeAnswersTheNestedDepartments()
        {
            var (response, result) = call("onRestGetDepartmentTree", () => mApi.GetDepartmentTree(Key, "ent-1"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("Grade 1", ((DepartmentTree)response).children[0].children[0].name);
        }

        [Fact]
        public void GetMemberTagsEachQuery()
        {
            // Page size 1 over two department members: total reports 2 while devices holds one. So
            // total counts all matches, not just the page.
            GetMemberResponse byDepartment = (GetMemberResponse)call("onRestGetMember", () => mApi.GetMemberByDepartment(Key, "ent-1", "dep-2", 1)).response;
            // All three queries share the onRestGetMember callback, so each response carries the
            // ITEM_TYPE of the query that produced it.
            Assert.Equal(ITEM_TYPE.Department, byDepartment.type);
            Assert.Equal(2, byDepartment.resp.total);
            Assert.Single(byDepartment.resp.devices);
            GetMemberResponse byGroup = (GetMemberResponse)call("onRestGetMember", () => mApi.GetMemberByGroup(Key, "ent-1", "grp-1", 10)).response;
            Assert.Equal(ITEM_TYPE.Group, byGroup.type);
            Assert.Equal(new[] { "8001", "8003" }, byGroup.resp.devices.Select(d => d.number));
            GetMemberResponse byParam = (GetMemberResponse)call("onRestGetMember", () => mApi.GetMemberByParam(Key, "ent-1", "Lab", 10)).response;
            Assert.Equal(ITEM_TYPE.Device, byParam.type);
            Assert.Equal("8003", byParam.resp.devices.Single().number);
        }

        [Fact]
        public void PairedMembersAreListedAddedAndDeleted()
        {
            Assert.Equal(RestAPIResults.NoError, call("onRestAddPairedMemberResult", () => mApi.AddPairedMember(Key, "ent-1", new AddPairedMemberData { userId = "1001", number = "8003" })).result);
            // After adding 8003 and deleting pm-1, listing user 1001 returns only 8003.
            Assert.Equal(RestAPIResults.NoError, call("onRestDeletePairedMemberResult", () => mApi.DeletePairedMember(Key, new List<String> { "pm-1" })).result);
            var (response, result) = call("onRestGetPairedMemberByUserIdResult", () => mApi.GetPairedMemberByUserId(Key, "ent-1", "1001"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("8003", ((PairedMemberResponse)response).members.Single().number);
        }

        [Fact]
        public void QuickClassesAnswersTheUsersClasses()
        {
            var (response, result) = call("onRestQuikClassesResult", () => mApi.QuickClasses(Key, "ent-1", "1001"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("900100", ((QuickClassesResponse)response).classes.Single().conferenceNumber);
        }

        [Fact]
        public void Invite2ClassInvitesToTheConference()
        {
            InviteData invite = new InviteData { conferenceNumber = "900100", model = "m1", numbers = new List<String> { "8002" } };
            Assert.Equal(RestAPIResults.NoError, call("onRestInvite2ClassResult", () => mApi.Invite2Class(invite)).result);
            // The stub files call history under the invite's model.
            Assert.Single(mServer.State.callHistory["m1"]);
        }

        [Fact]
        public void GetEduCallHistoryAnswersTheSignedInDevicesCalls()
        {
            // GetEduCallHistory takes no arguments, so it needs a prior sign-in to set
            // loginRequest.model. The invite uses that same model so the stub's history entry
            // matches. The response is the raw JSON text.
            signIn("t-li");
            InviteData invite = new InviteData { conferenceNumber = "900100", model = "13800000000Win", numbers = new List<String> { "8002" } };
            call("onRestInvite2ClassResult", () => mApi.Invite2Class(invite));
            var (response, result) = call("onRestCallHistoryResult", () => mApi.GetEduCallHistory());
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Contains("\"conferenceNumber\":\"900100\"", (String)response);
        }

        [Fact]
        public void CameraVersionUploadAndLatest()
        {
            // The method and callback names keep the spelling of the API members they call.
            var (current, result) = call("onRestFindCurCmaeraVersion", () => mApi.FindCurCmaeraVersion("cam-conf-1"));
            Assert.Equal(RestAPIResults.NoError, result);
            Assert.Equal("1.0.0", ((CurCameraVersionInfo)current).version);
            Assert.Equal("2.0.0", ((UploadUpgradeFile)call("onRestUploadCameraUpgradeFile", () => mApi.UploadCameraUpgradeFile("gv1-2.0.0.img")).response).version);
            // The room serial is set before the latest-version query. The earlier upload of gv1
            // 2.0.0 makes that file the one reported.
            mApi.setGalvelioRoomSn("GV-ROOM-01");
            var (latest, latestResult) = call("onRestUpgradeCameraVersion", () => mApi.GetLatestCameraVersion("gv1"));
            Assert.Equal(RestAPIResults.NoError, latestResult);
            Assert.Equal("gv1-2.0.0.img", ((CameraVersionResponse)latest).file);
        }

        [Fact]
        public void NoHttpReplyIsServerError()
        {
            // Nothing is expected to answer on loopback port 1, so no HTTP reply arrives. Login,
            // add and invite requests each report ServerError, and login gives a null response.
            mApi = create("http://127.0.0.1:1/");
            var (response, result) = call("onRestEduSdkLoginResult", () => mApi.sdkEduLogin("ent-1", "Room PC", "t-li", 3));
            Assert.Equal(RestAPIResults.ServerError, result);
            Assert.Null(response);
            Assert.Equal(RestAPIResults.ServerError, call("onRestAddPairedMemberResult", () => mApi.AddPairedMember(Key, "ent-1", new AddPairedMemberData { userId = "1001", number = "8003" })).result);
            Assert.Equal(RestAPIResults.ServerError, call("onRestInvite2ClassResult", () => mApi.Invite2Class(new InviteData { conferenceNumber = "900100", model = "m1" })).result);
        }

        [Fact]
        public void ErrorStatusIsPassedThroughWithNullResponse()
        {
            // The HTTP status maps straight to the result: a wrong key gives Unauthorized, an
            // unknown class gives NotFound. In both cases the response is null.
            var (response, result) = call("onRestGetEduRoleResult", () => mApi.GetEduRole("wrong", "class-1", "1001@edu"));
            Assert.Equal(RestAPIResults.Unauthorized, result);
            Assert.Null(response);
            (response, result) = call("onRestGetEduRoleResult", () => mApi.GetEduRole(Key, "no-class", "1001@edu"));
            Assert.Equal(RestAPIResults.NotFound, result);
            Assert.Null(response);
        }

        [Fact]
        public void BodyThatIsNotJsonIsServerError()
        {
            mApi = create(serveOnce("<html>not json</html>"));
            var (response, result) = call("onRestGetEduRoleResult", () => mApi.GetEduRole(Key, "class-1", "1001@edu"));
            Assert.Equal(RestAPIResults.ServerError, result);
            Assert.Null(response);
            // serveOnce answers only one request, so a new server and client are built for the
            // second call.
            mApi = create(serveOnce("<html>not json</html>"));
            Assert.Equal(RestAPIResults.ServerError, call("onRestInvite2ClassResult", () => mApi.Invite2Class(new InviteData { conferenceNumber = "900100", model = "m1" })).result);
        }

        [Fact]
        public void BodyErrorCodeOtherThan200IsServerError()
        {
            // Unlike an HTTP error status, a body whose errorCode is not 200 still delivers the
            // parsed response alongside ServerError. Here it is errorCode 404 for an unknown user.
            var (response, result) = call("onRestGetPairedMemberByUserIdResult", () => mApi.GetPairedMemberByUserId(Key, "ent-1", "9999"));
            Assert.Equal(RestAPIResults.ServerError, result);
            Assert.Equal(404, ((PairedMemberResponse)response).errorCode);
            // A missing number, a wrong key and an unknown conference all come back as ServerError
            // on these calls, not as Unauthorized or NotFound.
            Assert.Equal(RestAPIResults.ServerError, call("onRestAddPairedMemberResult", () => mApi.AddPairedMember(Key, "ent-1", new AddPairedMemberData { userId = "1001" })).result);
            Assert.Equal(RestAPIResults.ServerError, call("onRestAddPairedMemberResult", () => mApi.AddPairedMember("wrong", "ent-1", new AddPairedMemberData { userId = "1001", number = "8003" })).result);
            Assert.Equal(RestAPIResults.ServerError, call("onRestInvite2ClassResult", () => mApi.Invite2Class(new InviteData { conferenceNumber = "000000", model = "m1" })).result);
        }
    }
}
