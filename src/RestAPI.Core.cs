using System;
using VellaLix.Utils.http;
using log4net;

namespace VellaLix.Module.RestAPI
{
    public enum RestAPIResults
    {
        NoError = 0,
        BadRequest,
        Unauthorized,
        NotFound,
        ServerError
    }

    public partial class RestAPI
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RestAPI));

        private readonly RestUris mUris;
        private readonly Provision mProvision;
        private readonly IRestAPICallbacks mCallbacks;
        private UserProfile mUserProfile;
        // Filled at login; internal so that other parts of the module can read its account and model.
        internal LoginRequest loginRequest;
        private String mGalvelioRoomSn;

        // serverUrl is the server's base address, a setting of the caller's.
        public RestAPI(String serverUrl, Provision provision, IRestAPICallbacks callbacks)
        {
            mUris = new RestUris(serverUrl);
            mProvision = provision;
            mCallbacks = callbacks;
        }

        // The camera room's serial number, carried by GetLatestCameraVersion.
        public void setGalvelioRoomSn(String roomSn)
        {
            mGalvelioRoomSn = roomSn;
        }

        private void PrepareLoginRequest()
        {
            loginRequest = new LoginRequest();
        }

        private String startCallUri(String id, int deviceType)
        {
            return id + "." + deviceType;
        }

        // 2xx is NoError; no reply at all is ServerError.
        private RestAPIResults GetRestResponseStatusCode(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                return RestAPIResults.ServerError;
            }
            int status = httpResponse.StatusCode;
            if (status >= 200 && status < 300)
            {
                return RestAPIResults.NoError;
            }
            switch (status)
            {
                case 400: return RestAPIResults.BadRequest;
                case 401: return RestAPIResults.Unauthorized;
                case 404: return RestAPIResults.NotFound;
                default: return RestAPIResults.ServerError;
            }
        }
    }
}
