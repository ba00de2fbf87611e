/*
 * Declares the plain data types that travel between RestAPI and the server: request bodies such as
 * EduSdkLoginParam, AddPairedMemberData and InviteData, and reply shapes such as LoginResponse,
 * DevicesResponse and the camera types. All are public fields with no logic. When Newtonsoft.Json,
 * which JsonUtil wraps, reads or writes them, each field's JSON key is its exact name, so renaming
 * a field changes the wire format.
 */
using System;
using System.Collections.Generic;

namespace VellaLix.Module.RestAPI
{
    // The caller's device provision; login fills id, uri, displayName and softwareVersion.
    public class Provision
    {
        public String id;
        public String uri;
        /// <summary>
        /// Set by the caller rather than by login; the example sets 1 before signing in.
        /// </summary>
        public int deviceType;
        public String displayName;
        public String softwareVersion;
    }

    public class UserProfile
    {
        public long id;
        public String cellPhone;
    }

    public class LoginRequest
    {
        public String account;
        public String model;
    }

    public class EduSdkLoginParam
    {
        public String enterpriseId;
        /// <summary>
        /// The spelling disPlayName is also its JSON key, so it must be kept as it is.
        /// </summary>
        public String disPlayName;
        public String externalUserId;
        public int deviceType;
    }

    public class LoginResponse
    {
        /// <summary>
        /// The same UserProfile type that RestAPI's mUserProfile field holds; its id is a long,
        /// unlike the String ids of most other types.
        /// </summary>
        public UserProfile userProfile;
        public String callUri;
        public UserDevice userDevice;

        public class UserDevice
        {
            public String displayName;
        }
    }

    public class EduRoleResponse
    {
        public String role;
    }

    public class EduHYCloudRoomNoResponse
    {
        public String roomNo;
    }

    public class EduDeviceIpByDNResponse
    {
        public String ip;
    }

    public class VerifyResponse
    {
        public String liveVideoId;
        public String url;
    }

    public class ErrorResponse
    {
        public int errorCode;
        public String message;
    }

    public class LiveInfoResponse
    {
        public String id;
        public String url;
    }

    public class DepartmentTree
    {
        public String id;
        public String name;
        public List<DepartmentTree> children;
    }

    /// <summary>
    /// Without a converter, Newtonsoft writes these as numbers: Department as 0, Group as 1 and
    /// Device as 2. Reordering them changes the values that are sent or read.
    /// </summary>
    public enum ITEM_TYPE
    {
        Department,
        Group,
        Device
    }

    // The members of a department, a group or a search, tagged with the query they answer.
    public class GetMemberResponse
    {
        public ITEM_TYPE type;
        public DevicesResponse resp;

        /// <summary>
        /// There is no parameterless constructor, so code that builds one must name the query type;
        /// resp stays null until it is set.
        /// </summary>
        public GetMemberResponse(ITEM_TYPE type)
        {
            this.type = type;
        }
    }

    public class DevicesResponse
    {
        public int total;
        public List<Device> devices;

        public class Device
        {
            public String number;
            public String name;
            public String ip;
        }
    }

    public class EduResponse
    {
        public int errorCode;
    }

    public class PairedMemberResponse
    {
        /// <summary>
        /// This errorCode travels in the body, apart from the HTTP status behind RestAPIResults, so
        /// checking RestAPIResults alone does not read it.
        /// </summary>
        public int errorCode;
        public List<Member> members;

        public class Member
        {
            public String id;
            public String number;
            public String name;
        }
    }

    public class AddPairedMemberData
    {
        public String userId;
        public String number;
    }

    public class QuickClassesResponse
    {
        public List<QuickClass> classes;

        public class QuickClass
        {
            public String id;
            public String name;
            public String conferenceNumber;
        }
    }

    // An invitation to a class: the signed-in device's model invites the numbers to the conference.
    public class InviteData
    {
        public String conferenceNumber;
        public String model;
        public List<String> numbers;
    }

    public class CurCameraVersionInfo
    {
        public String platform;
        public String version;
    }

    public class UploadUpgradeFile
    {
        public String file;
        public String platform;
        public String version;
    }

    public class CameraVersionResponse
    {
        /// <summary>
        /// Same three fields as UploadUpgradeFile.
        /// </summary>
        public String file;
        public String platform;
        public String version;
    }
}
