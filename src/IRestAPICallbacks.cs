/*
 * Declares the interface a caller implements to receive RestAPI's results; RestAPI keeps the one
 * given to its constructor as mCallbacks. Every method takes the server's reply, in a type that
 * differs per call, plus a RestAPIResults code. RestAPI's status mapping gives that code as
 * follows: NoError for any 2xx status; BadRequest, Unauthorized or NotFound for 400, 401 and 404;
 * and ServerError for any other status, or when no reply came at all.
 */
using System;

namespace VellaLix.Module.RestAPI
{
    // What the caller hears: one method per call's result.
    public interface IRestAPICallbacks
    {
        void onRestEduSdkLoginResult(LoginResponse response, RestAPIResults result);
        void onRestGetEduRoleResult(EduRoleResponse response, RestAPIResults result);
        void onRestGetEduHYCloudRoomNoResult(EduHYCloudRoomNoResponse response, RestAPIResults result);
        void onRestGetEduDeviceIpByDNResult(EduDeviceIpByDNResponse response, RestAPIResults result);
        /// <summary>
        /// This and several other results arrive as Object, so an implementer must test or cast the
        /// response before reading its fields, and must allow for null, as the note on
        /// onRestVerifyResult shows.
        /// </summary>
        void onRestClearHandsResult(Object response, RestAPIResults result);
        // response is a VerifyResponse, or a null ErrorResponse.
        void onRestVerifyResult(Object response, RestAPIResults result);
        void onRestEduBindSdkAccountResult(Object response, RestAPIResults result);
        void onRestEduCreateLiveResult(LiveInfoResponse response, RestAPIResults result);
        void onRestEduLiveControlResult(Object response, RestAPIResults result);
        void onRestGetDepartmentTree(DepartmentTree response, RestAPIResults result);
        /// <summary>
        /// The response's type field says whether the members came from a department, a group or a
        /// search.
        /// </summary>
        void onRestGetMember(GetMemberResponse response, RestAPIResults result);
        void onRestGetPairedMemberByUserIdResult(PairedMemberResponse response, RestAPIResults result);
        void onRestAddPairedMemberResult(Object response, RestAPIResults result);
        void onRestDeletePairedMemberResult(Object response, RestAPIResults result);
        void onRestQuikClassesResult(QuickClassesResponse response, RestAPIResults result);
        void onRestInvite2ClassResult(Object response, RestAPIResults result);
        /// <summary>
        /// The call history comes as a raw String, not a typed class, so any parsing is left to the
        /// implementer.
        /// </summary>
        void onRestCallHistoryResult(String response, RestAPIResults result);
        void onRestFindCurCmaeraVersion(CurCameraVersionInfo response, RestAPIResults result);
        void onRestUploadCameraUpgradeFile(UploadUpgradeFile response, RestAPIResults result);
        void onRestUpgradeCameraVersion(CameraVersionResponse response, RestAPIResults result);
    }
}
