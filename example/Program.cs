// The library's one caller: starts the stand-in server on a loopback port, signs in, then
// makes a few other calls and prints each result as it arrives.
using System;
using System.Collections.Generic;
using System.Threading;
using EduServerStub;
using VellaLix.Module.RestAPI;
using VellaLix.Utils.Common;

// Starts the server on a free loopback port; await using stops and disposes it when the program
// ends, after every call below.
await using EduServer server = await EduServer.StartAsync();
Printer printer = new Printer();
// Only deviceType is set before sign-in, and it goes to sdkEduLogin; the other fields are read
// only after that call's result.
Provision provision = new Provision { deviceType = 1 };
RestAPI api = new RestAPI(server.BaseUrl, provision, printer);
// Sent as the securityKey of every call below that takes one.
const String key = "sk-riverside";

// Starts one call, then waits for the single semaphore release that Printer makes per callback, so
// results print in call order. After ten seconds Wait returns false, which is not checked, and the
// next call starts anyway.
void run(Action call)
{
    call();
    printer.done.Wait(TimeSpan.FromSeconds(10));
}

// Sign-in must come first. The lambdas below read provision.uri and provision.id when they run,
// not when they are written, so they see the values the sign-in result filled.
run(() => api.sdkEduLogin("ent-1", "Room 101 PC", "t-li", provision.deviceType));
Console.WriteLine($"provision: id={provision.id} uri={provision.uri} displayName={provision.displayName} softwareVersion={provision.softwareVersion}");
run(() => api.GetEduRole(key, "class-1", provision.uri));
run(() => api.GetHYCloudRoomNo(key, "course-1"));
run(() => api.Verify(key, "class-1", "live-1", "pw-1234"));
run(() => api.GetDepartmentTree(key, "ent-1"));
run(() => api.GetMemberByParam(key, "ent-1", "Room", 10));
run(() => api.QuickClasses(key, "ent-1", provision.id));
// Neither Invite2Class nor GetEduCallHistory takes a security key. The call history URL carries
// the model that RestUris holds from sign-in, not the model given in this InviteData.
run(() => api.Invite2Class(new InviteData { conferenceNumber = "900100", model = "13800000000Win", numbers = new List<String> { "8002" } }));
run(() => api.GetEduCallHistory());

class Printer : IRestAPICallbacks
{
    /// <summary>
    /// Starts at zero, so run blocks until a callback releases it once.
    /// </summary>
    public readonly SemaphoreSlim done = new SemaphoreSlim(0);

    private void print(String name, Object response, RestAPIResults result)
    {
        // String responses, such as the call history, print as they are; any other response is
        // written as JSON. A null response prints as the word null, which is what Newtonsoft gives
        // for null.
        Console.WriteLine($"{name}: {result} {response as String ?? JsonUtil.toJson(response)}");
        // Released only after the line is written, so run never moves on before the result has
        // shown.
        done.Release();
    }

    /// <summary>
    /// Every method of the interface is implemented, including results the calls above never ask
    /// for; each one only adds a label and hands off to print.
    /// </summary>
    public void onRestEduSdkLoginResult(LoginResponse response, RestAPIResults result) => print("sign in", response, result);
    public void onRestGetEduRoleResult(EduRoleResponse response, RestAPIResults result) => print("role", response, result);
    public void onRestGetEduHYCloudRoomNoResult(EduHYCloudRoomNoResponse response, RestAPIResults result) => print("cloud room number", response, result);
    public void onRestGetEduDeviceIpByDNResult(EduDeviceIpByDNResponse response, RestAPIResults result) => print("device ip", response, result);
    public void onRestClearHandsResult(Object response, RestAPIResults result) => print("clear hands", response, result);
    public void onRestVerifyResult(Object response, RestAPIResults result) => print("verify", response, result);
    public void onRestEduBindSdkAccountResult(Object response, RestAPIResults result) => print("bind sdk account", response, result);
    public void onRestEduCreateLiveResult(LiveInfoResponse response, RestAPIResults result) => print("create live", response, result);
    public void onRestEduLiveControlResult(Object response, RestAPIResults result) => print("live control", response, result);
    public void onRestGetDepartmentTree(DepartmentTree response, RestAPIResults result) => print("department tree", response, result);
    public void onRestGetMember(GetMemberResponse response, RestAPIResults result) => print("members", response, result);
    public void onRestGetPairedMemberByUserIdResult(PairedMemberResponse response, RestAPIResults result) => print("paired members", response, result);
    public void onRestAddPairedMemberResult(Object response, RestAPIResults result) => print("add paired member", response, result);
    public void onRestDeletePairedMemberResult(Object response, RestAPIResults result) => print("delete paired member", response, result);
    public void onRestQuikClassesResult(QuickClassesResponse response, RestAPIResults result) => print("quick classes", response, result);
    public void onRestInvite2ClassResult(Object response, RestAPIResults result) => print("invite", response, result);
    public void onRestCallHistoryResult(String response, RestAPIResults result) => print("call history", response, result);
    public void onRestFindCurCmaeraVersion(CurCameraVersionInfo response, RestAPIResults result) => print("camera version", response, result);
    public void onRestUploadCameraUpgradeFile(UploadUpgradeFile response, RestAPIResults result) => print("upload upgrade file", response, result);
    public void onRestUpgradeCameraVersion(CameraVersionResponse response, RestAPIResults result) => print("latest camera version", response, result);
}
