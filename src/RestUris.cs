/*
 * Turns each server call into an absolute Uri. Every public method passes a path and alternating
 * name and value pairs to build, which appends them as a query and resolves the result against the
 * base address. Only getCallHistoryUrl reads instance state beyond the base, namely the model
 * field, so that field must be set before its URL is built.
 */
using System;
using System.Text;

namespace VellaLix.Module.RestAPI
{
    // The server's URLs, built on the base address that the caller gives; every value travels
    // escaped in the query.
    public class RestUris
    {
        /// <summary>
        /// Always ends with a slash, which keeps its last path segment when relative paths are
        /// resolved against it.
        /// </summary>
        private readonly Uri mBaseUri;

        // Set at login; carried by the call history URL of the signed-in device.
        public String model;

        public RestUris(String serverUrl)
        {
            mBaseUri = new Uri(serverUrl.TrimEnd('/') + "/");
        }

        /// <summary>
        /// nameValues must hold name, value pairs, so an odd count throws IndexOutOfRangeException
        /// at the last name. Names go in unescaped; values pass through Convert.ToString and
        /// Uri.EscapeDataString.
        /// </summary>
        private Uri build(String path, params Object[] nameValues)
        {
            StringBuilder url = new StringBuilder(path);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                // The first pair gets "?" and later ones "&". For example, "securityKey", "a b",
                // "classConfId", "c&1" gives "?securityKey=a%20b&classConfId=c%261". A null value
                // converts to "" and yields "name=".
                url.Append(i == 0 ? '?' : '&').Append(nameValues[i]).Append('=')
                    .Append(Uri.EscapeDataString(Convert.ToString(nameValues[i + 1])));
            }
            // The path has no leading slash, so it is appended under the base path instead of
            // replacing it.
            return new Uri(mBaseUri, url.ToString());
        }

        public Uri getEduSdkLoginUrl()
        {
            return build("edu-svr/sdkLogin");
        }

        public Uri getEduRoleUrl(String securityKey, String classConfId, String devUri)
        {
            return build("edu-svr/role", "securityKey", securityKey, "classConfId", classConfId, "devUri", devUri);
        }

        public Uri getEduHYCloudRoomNoUrl(String securityKey, String courseId)
        {
            return build("edu-svr/cloudRoomNo", "securityKey", securityKey, "courseId", courseId);
        }

        public Uri getEduDeviceIpByDNUrl(String deviceNum)
        {
            return build("edu-svr/deviceIp", "deviceNum", deviceNum);
        }

        public Uri getEduClearHands(String securityKey, String classConfId, String meetingId)
        {
            return build("edu-svr/clearHands", "securityKey", securityKey, "classConfId", classConfId, "meetingId", meetingId);
        }

        public Uri getEduVerifyUrl(String securityKey, String classConfId, String liveVideoId)
        {
            return build("edu-svr/verify", "securityKey", securityKey, "classConfId", classConfId, "liveVideoId", liveVideoId);
        }

        public Uri getEduBindSdkAccountUrl(String securityKey, String sdkAccount, String userId)
        {
            return build("edu-svr/bindSdkAccount", "securityKey", securityKey, "sdkAccount", sdkAccount, "userId", userId);
        }

        public Uri getCallHistoryUrl()
        {
            // Before model is set at login it is null, so the query reads "model=".
            return build("edu-svr/callHistory", "model", model);
        }

        public Uri getEduCreateLiveUrl(String securityKey, String courseItemId, String cloudConfNo)
        {
            return build("class-manage-svr/live", "securityKey", securityKey, "courseItemId", courseItemId, "cloudConfNo", cloudConfNo);
        }

        public Uri getEduLiveControlUrl(String securityKey, String courseItemId, String cloudConfNo, bool isStart)
        {
            // Writes the bool as lowercase "true" or "false"; Convert.ToString would give "True"
            // or "False".
            return build("class-manage-svr/live/control", "securityKey", securityKey, "courseItemId", courseItemId, "cloudConfNo", cloudConfNo, "isStart", isStart ? "true" : "false");
        }

        public Uri getDepartmentTreeUrl(String securityKey, String enterpriseId)
        {
            return build("class-manage-svr/departmentTree", "securityKey", securityKey, "enterpriseId", enterpriseId);
        }

        public Uri getMemberByDepartmentUrl(String securityKey, String enterpriseId, String departmentId, int pageSize)
        {
            // pageSize goes through Convert.ToString, so 10 becomes "10".
            return build("class-manage-svr/members/department", "securityKey", securityKey, "enterpriseId", enterpriseId, "departmentId", departmentId, "pageSize", pageSize);
        }

        public Uri getMemberByGroupUrl(String securityKey, String enterpriseId, String groupId, int pageSize)
        {
            return build("class-manage-svr/members/group", "securityKey", securityKey, "enterpriseId", enterpriseId, "groupId", groupId, "pageSize", pageSize);
        }

        public Uri getMemberByParamUrl(String securityKey, String enterpriseId, String condition, int pageSize)
        {
            return build("class-manage-svr/members/search", "securityKey", securityKey, "enterpriseId", enterpriseId, "condition", condition, "pageSize", pageSize);
        }

        /// <summary>
        /// These three pairedMembers URLs share one path and differ only in their query: userId
        /// here, enterpriseId without userId for adding, and securityKey alone for deleting.
        /// </summary>
        public Uri getPairedMemberByUserIdUrl(String securityKey, String enterpriseId, String userId)
        {
            return build("class-manage-svr/pairedMembers", "securityKey", securityKey, "enterpriseId", enterpriseId, "userId", userId);
        }

        public Uri getAddPairedMemberUrl(String securityKey, String enterpriseId)
        {
            return build("class-manage-svr/pairedMembers", "securityKey", securityKey, "enterpriseId", enterpriseId);
        }

        public Uri getDeletePairedMemberUrl(String securityKey)
        {
            return build("class-manage-svr/pairedMembers", "securityKey", securityKey);
        }

        public Uri getQuickClassesUrl(String securityKey, String enterpriseId, String userId)
        {
            return build("class-manage-svr/quickClasses", "securityKey", securityKey, "enterpriseId", enterpriseId, "userId", userId);
        }

        public Uri getInvite2ClassUrl(String conferenceNumber)
        {
            // Carries no securityKey, as is also true of the device IP, call history and camera
            // URLs.
            return build("class-manage-svr/invite", "conferenceNumber", conferenceNumber);
        }

        public Uri getFindCurCmaeraVersion(String deviceConfId)
        {
            return build("class-manage-svr/camera/version", "deviceConfId", deviceConfId);
        }

        public Uri getUploadUpdateFile(String imageFile)
        {
            // The file name travels as a query value, escaped like the rest, not as a request
            // body.
            return build("class-manage-svr/camera/upgradeFile", "file", imageFile);
        }

        public Uri getCameraVersion(String platform, String roomSn)
        {
            return build("class-manage-svr/camera/latest", "platform", platform, "roomSn", roomSn);
        }
    }
}
