/*
 * Wraps a set of education-platform REST calls as request/handler pairs. Each public method builds
 * a Uri through mUris, wraps it in an HttpGet, HttpPut, HttpPost or HttpDelete (sometimes with a
 * body), and passes a private handler to HttpConnector.postExecute. The handler turns the reply
 * into a RestAPIResults value with GetRestResponseStatusCode and decodes the UTF-8 body as JSON
 * into a typed object, usually only on NoError, downgrading to ServerError when conversion throws.
 * Most handlers then report through one mCallbacks method. The login handler also writes shared
 * state: mUserProfile, mProvision, loginRequest and mUris.model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using VellaLix.Utils.Common;
using VellaLix.Utils.http;
using VellaLix.Utils.os;
using log4net;
using VellaLix.Utils;

namespace VellaLix.Module.RestAPI
{
    public partial class RestAPI
    {
        //获得教育角色
        public void GetEduRole(String securityKey, String classConfId, String devUri)
        {
            // The URL is built from securityKey, classConfId and devUri. The GET has no body, and
            // its reply is delivered to handleEduRoleResponse.
            Uri uri = mUris.getEduRoleUrl(securityKey, classConfId, devUri);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleEduRoleResponse);
        }
        /// <summary>
        /// A null reply is reported as ServerError with no response. Otherwise the body is read
        /// only when the status is NoError. A conversion exception leaves response null and sets
        /// ServerError, so a non-null EduRoleResponse only ever arrives together with NoError.
        /// </summary>
        private void handleEduRoleResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestGetEduRoleResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            EduRoleResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {
                // The raw JSON is logged as plain text, unlike the verify and login replies
                // further down, which go through LogUtil.Base64Log.
                String data = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---get edu role--- response:" + data);
                    response = (EduRoleResponse)JsonUtil.toObject(data, typeof(EduRoleResponse));
                
                }
                catch (Exception e)
                {

                    // Only the stack trace is logged, not the exception message. The result is
                    // downgraded here instead of returning, so the single callback below still
                    // fires.
                    log.Info("handleEduRoleResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;
                                 
                }
            }
            // This is the one exit for every non-null reply, whatever its status, so the callback
            // fires exactly once per reply.
            mCallbacks.onRestGetEduRoleResult(response, restAPIResults);
        }


        //获得会议实体号
        public void GetHYCloudRoomNo(String securityKey,String courseId)
        {
            // The URL is built from securityKey and courseId, and the reply goes to
            // handleEduHYCloudRoomNoResponse.
            Uri uri = mUris.getEduHYCloudRoomNoUrl(securityKey, courseId);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleEduHYCloudRoomNoResponse);
        }
        /// <summary>
        /// Follows the same rules as handleEduRoleResponse. A null reply gives ServerError. On
        /// NoError the body is converted to EduHYCloudRoomNoResponse, and a conversion exception
        /// gives ServerError with a null response.
        /// </summary>
        private void handleEduHYCloudRoomNoResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestGetEduHYCloudRoomNoResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            EduHYCloudRoomNoResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {
                String data = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---get edu HYCloudRoomNoResponse--- response:" + data);
                    response = (EduHYCloudRoomNoResponse)JsonUtil.toObject(data, typeof(EduHYCloudRoomNoResponse));

                }
                catch (Exception e)
                {
                    log.Info("handleEduHYCloudRoomNoResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;
                }
            }
            mCallbacks.onRestGetEduHYCloudRoomNoResult(response, restAPIResults);
        }


        //获得设备ip by DN
        public void GetDeviceIpByDN(String deviceNum)
        {
            // Only the device number reaches the URL builder. Unlike the other lookups here, no
            // securityKey is passed.
            Uri uri = mUris.getEduDeviceIpByDNUrl(deviceNum);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleEduDeviceIpByDNResponse);
        }
        /// <summary>
        /// A null reply gives ServerError. On NoError the body is converted to
        /// EduDeviceIpByDNResponse, and a conversion exception reports ServerError with a null
        /// response.
        /// </summary>
        private void handleEduDeviceIpByDNResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestGetEduDeviceIpByDNResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            EduDeviceIpByDNResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {
                String data = Encoding.UTF8.GetString(httpResponse.Data);
                try
                {
                    log.Info("---get edu DeviceIpByDNResponse--- response:" + data);
                    response = (EduDeviceIpByDNResponse)JsonUtil.toObject(data, typeof(EduDeviceIpByDNResponse));

                }
                catch (Exception e)
                {

                    log.Info("handleEduDeviceIpByDNResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestGetEduDeviceIpByDNResult(response, restAPIResults);
        }


        /// <summary>
        /// 清除全部举手
        /// </summary>
        /// <param name="securityKey"></param>
        /// <param name="classConfId"></param>
        /// <param name="meetingId"></param>
        public void ClearHands(String securityKey, String classConfId, String meetingId)
        {
            // Sent as a PUT with no body. The three identifiers are all handed to the URL builder.
            Uri uri = mUris.getEduClearHands(securityKey, classConfId, meetingId);
            HttpRequest request = new HttpPut(uri);
            HttpConnector.postExecute(request, handleEduClearHandResponse);
        }
        /// <summary>
        /// Only the status is reported: the response argument is always null and the reply body is
        /// never read, so callers learn the outcome from the RestAPIResults value alone.
        /// </summary>
        private void handleEduClearHandResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestClearHandsResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);

            mCallbacks.onRestClearHandsResult(null, restAPIResults);
        }



        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="securityKey"></param>
        /// <param name="classConfId"></param>
        /// <param name="liveVideoId"></param>
        /// <param name="password"></param>
        public void Verify(String securityKey, String classConfId, String liveVideoId, String password)
        {
            Uri uri = mUris.getEduVerifyUrl(securityKey,classConfId,liveVideoId);
            HttpRequest request = new HttpPost(uri);
            // The password is set as the raw request body, not wrapped in JSON. The other three
            // identifiers go to the URL builder.
            request.setData(password);
            HttpConnector.postExecute(request, handleVerifyResponse);
        }
        /// <summary>
        /// A null reply gives ServerError with a null response. The status and body decide between
        /// the parse branch and the null-response branch below, and the callback fires once in
        /// either case.
        /// </summary>
        private void handleVerifyResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestVerifyResult(null, RestAPIResults.ServerError);
                return;                
            }
          
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            // Unlike most handlers here, the body is decoded before the status is checked. It is
            // logged through LogUtil.Base64Log rather than as plain text.
            string data = Encoding.UTF8.GetString(httpResponse.Data);
            log.Info("---verify--- response:" + LogUtil.Base64Log(data));
            // A successful status with an empty body takes the else branch and reports a null
            // response with that status.
            if (restAPIResults == RestAPIResults.NoError && !string.IsNullOrEmpty(data))
            {
                // Starts as an empty VerifyResponse. If conversion throws, the assignment below
                // never completes, so the callback receives this empty object with ServerError
                // rather than null.
                VerifyResponse response = new VerifyResponse();
                try
                {
                    response = (VerifyResponse)JsonUtil.toObject(data, typeof(VerifyResponse));
                }
                catch (Exception e)
                {
                    log.Info("handleVerifyResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;
                }
                mCallbacks.onRestVerifyResult(response, restAPIResults);
            }
            else {
                // This branch covers any non-NoError status and a NoError reply with an empty
                // body; both report a null response.
                ErrorResponse response=null;
                mCallbacks.onRestVerifyResult(response, restAPIResults);
            }
        }

        /// <summary>
        /// 绑定SDK账号BindSdkAccount
        /// </summary>
        public void EduBindSdkAccount(String securityKey,String sdkAccount, String userId)
        {
            log.Info("---EduBindSdkAccount---");
            // Account and user id go to the URL builder. The POST carries no body.
            Uri uri = mUris.getEduBindSdkAccountUrl(securityKey, sdkAccount, userId);
            HttpRequest request = new HttpPost(uri);
            HttpConnector.postExecute(request, handleEduBindSdkAccountResponse);
        }
        /// <summary>
        /// A null reply gives ServerError. Otherwise only the status is reported and the body is
        /// ignored, so the response argument is always null.
        /// </summary>
        private void handleEduBindSdkAccountResponse(HttpResponse httpResponse)
        {
            if (httpResponse == null)
            {
                mCallbacks.onRestEduBindSdkAccountResult(null, RestAPIResults.ServerError);
                return;
            }

            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            mCallbacks.onRestEduBindSdkAccountResult(null, restAPIResults);
        }


        //登录入口
        public void sdkEduLogin(String enterpriseId, String disPlayName, String externalUserId, int deviceType)
        {

            // The three identifying strings are logged in plain text; deviceType is not logged.
            log.Info(string.Format("---sdkEduLogin--- {0}, {1}, {2}", enterpriseId, disPlayName, externalUserId));
            // The URL takes no arguments. Every login input travels in the JSON body of the PUT,
            // built from EduSdkLoginParam below.
            Uri uri = mUris.getEduSdkLoginUrl();
            HttpRequest request = new HttpPut(uri);
            EduSdkLoginParam eduSdkLoginParam = new EduSdkLoginParam();
            eduSdkLoginParam.enterpriseId = enterpriseId;
            eduSdkLoginParam.disPlayName = disPlayName;
            eduSdkLoginParam.externalUserId = externalUserId;
            eduSdkLoginParam.deviceType = deviceType;
            // The four fields set above are serialised together as the request body.
            request.setData(JsonUtil.toJson(eduSdkLoginParam));
            HttpConnector.postExecute(request, handleEduSdkLoginResponse);
        }
        /// <summary>
        /// Besides reporting the result, this handler fills the shared login state from the reply:
        /// mUserProfile, several mProvision fields, loginRequest.account and model, and
        /// mUris.model. These writes happen only on NoError.
        /// </summary>
        private void handleEduSdkLoginResponse(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEduSdkLoginResponse res: " + restAPIResults);
            LoginResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {


                // Decoding, conversion and all the shared-state writes sit in one try. An
                // exception in any step, not only JSON conversion, turns the result into
                // ServerError. In that case response may already be non-null and is still passed
                // to the callback, and fields written before the throw keep their new values.
                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---sdkEduLogin--- response:" + LogUtil.Base64Log(data));
                    response = (LoginResponse)JsonUtil.toObject(data, typeof(LoginResponse));
                    // Overwritten on every successful conversion, including with null when the
                    // reply has no userProfile. The profile block below is then skipped, but
                    // displayName and softwareVersion are still set.
                    mUserProfile= response.userProfile;
                    if (mUserProfile != null)
                    {
                        mProvision.id = mUserProfile.id.ToString();
                        // A non-empty callUri from the server is used as is. Otherwise
                        // startCallUri builds one from the profile id and mProvision.deviceType;
                        // for example, an empty callUri with id 42 calls startCallUri("42",
                        // deviceType).
                        mProvision.uri= string.IsNullOrEmpty(response.callUri) ? startCallUri(mUserProfile.id.ToString(), mProvision.deviceType) : response.callUri;
                        log.Info("mUserProfile.cellPhone: " + LogUtil.Base64Log(mUserProfile.cellPhone ?? ""));
                        // Strips every "+digits-" country-code prefix from the profile phone
                        // number, so "+86-13800000000" becomes "13800000000". A profile with no
                        // cellPhone gives an empty phone.
                        string phone = Regex.Replace(mUserProfile.cellPhone ?? "", @"\+[0-9]{1,}-", "");
                        // loginRequest is created lazily. PrepareLoginRequest must leave it
                        // non-null, because the next two lines write to it.
                        if (loginRequest ==null) { PrepareLoginRequest();}
                        loginRequest.account =  phone;
                        // For example, phone "13800000000" gives model "13800000000Win", and the
                        // same string is copied into mUris.model. With no cellPhone, the model is
                        // just "Win".
                        loginRequest.model = phone + "Win";
                        mUris.model = loginRequest.model;
                    }
                    // The null-conditional leaves displayName null when the reply has no
                    // userDevice.
                    mProvision.displayName = response.userDevice?.displayName;
                    // The software version is refreshed on every successful login, whether or not
                    // a profile came back.
                    mProvision.softwareVersion = VersionUtil.getSoftwareVersion();
                }
                catch (Exception e)
                {
                    log.Info("handleEduSdkLoginResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestEduSdkLoginResult(response, restAPIResults);
        }



        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        public void EduCreateLive(String securityKey,String courseItemId,String cloudConfNo)
        {         
            log.Info(string.Format("---EduCreateLive--- {0}, {1}", courseItemId, cloudConfNo));
            // The course item, cloud conference number and securityKey all go to the URL builder.
            // The POST carries no body.
            Uri uri = mUris.getEduCreateLiveUrl(securityKey, courseItemId, cloudConfNo);
            HttpRequest request = new HttpPost(uri);   
            HttpConnector.postExecute(request, handleEduCreateLiveResponse);

        }     
        /// <summary>
        /// On NoError the body is converted to LiveInfoResponse. A conversion exception reports
        /// ServerError with a null response, and any other status reports a null response with that
        /// status.
        /// </summary>
        private void handleEduCreateLiveResponse(HttpResponse httpResponse)
        {
           

            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEduCreateLiveResponse res: " + restAPIResults);
            LiveInfoResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {


                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---EduCreateLive--- response:" + LogUtil.Base64Log(data));
                    response = (LiveInfoResponse)JsonUtil.toObject(data, typeof(LiveInfoResponse));

                }
                catch (Exception e)
                {
                    log.Info("handleEduCreateLiveResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestEduCreateLiveResult(response, restAPIResults);
        }



        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        public void EduLiveControl(String securityKey, String courseItemId, String cloudConfNo, bool isStart)
        {
            log.Info(string.Format("---EduLiveControl--- {0},{1}, {2}", courseItemId, cloudConfNo, isStart));
            // The isStart flag is passed to the URL builder, so starting and stopping share this
            // one request path.
            Uri uri = mUris.getEduLiveControlUrl(securityKey, courseItemId, cloudConfNo, isStart);
            HttpRequest request = new HttpPost(uri);
            HttpConnector.postExecute(request, handleEduLiveControlResponse);
        }

        /// <summary>
        /// Reports the status only; the response argument is always null and the body is not read.
        /// </summary>
        private void handleEduLiveControlResponse(HttpResponse httpResponse)
        {
            

            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleEduLiveControlResponse res: " + restAPIResults);
            mCallbacks.onRestEduLiveControlResult(null, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        public void GetDepartmentTree(String securityKey, String enterpriseId) 
        {
            log.Info("---GetDepartmentTree--- ");
            // Both securityKey and enterpriseId go to the URL builder for this GET.
            Uri uri = mUris.getDepartmentTreeUrl(securityKey, enterpriseId);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetDepartmentTreeResponse);

        }

        /// <summary>
        /// On NoError the body is converted to DepartmentTree. A conversion exception reports
        /// ServerError with a null response.
        /// </summary>
        private void handleGetDepartmentTreeResponse(HttpResponse httpResponse)
        {


            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetDepartmentTreeResponse : " + restAPIResults);
            DepartmentTree response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {


                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---GetDepartmentTree--- response:" + data);
                    response = (DepartmentTree)JsonUtil.toObject(data, typeof(DepartmentTree));

                }
                catch (Exception e)
                {
                    log.Info("handleGetDepartmentTreeResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestGetDepartmentTree(response, restAPIResults);
        }
        
        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="departmentId"></param>
        public void GetMemberByDepartment(String securityKey, String enterpriseId,String departmentId,int pageSize)
        {
            log.Info("---GetMemberByDepartment--- ");
            // The page size is handed to the URL builder alongside the department id; no body is
            // sent.
            Uri uri = mUris.getMemberByDepartmentUrl(securityKey, enterpriseId, departmentId, pageSize);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetMemberByDepartmentResponse);

        }
        /// <summary>
        /// The three member queries share the callback onRestGetMember. The ITEM_TYPE tag set on
        /// the wrapper is how a receiver tells them apart.
        /// </summary>
        private void handleGetMemberByDepartmentResponse(HttpResponse httpResponse)
        {


            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetMemberByDepartmentResponse : " + restAPIResults);
            // The wrapper is created before the status check, so the callback always gets a
            // non-null object. On failure its resp is simply not assigned here.
            GetMemberResponse response = new GetMemberResponse(ITEM_TYPE.Department);
            if (restAPIResults == RestAPIResults.NoError)
            {


                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---GetMemberByDepartment--- response:" + data);
                    response.resp = (DevicesResponse)JsonUtil.toObject(data, typeof(DevicesResponse));
                }
                catch (Exception e)
                {
                    log.Info("handleGetMemberByDepartmentResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestGetMember(response, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="groupId"></param>
        public void GetMemberByGroup(String securityKey, String enterpriseId, String groupId, int pageSize)
        {
            log.Info("---GetMemberByGroup--- ");
            // Same request shape as GetMemberByDepartment, with a group id in place of the
            // department id.
            Uri uri = mUris.getMemberByGroupUrl(securityKey, enterpriseId, groupId, pageSize);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetMemberByGroupResponse);

        }
        private void handleGetMemberByGroupResponse(HttpResponse httpResponse)
        {


            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetMemberByGroupResponse : " + restAPIResults);
            // Tagged ITEM_TYPE.Group so the shared onRestGetMember receiver can tell this reply
            // from the department and search queries.
            GetMemberResponse response = new GetMemberResponse(ITEM_TYPE.Group);
            if (restAPIResults == RestAPIResults.NoError)
            {


                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---GetMemberByGroup--- response:" + data);
                    response.resp = (DevicesResponse)JsonUtil.toObject(data, typeof(DevicesResponse));

                }
                catch (Exception e)
                {
                    log.Info("handleGetMemberByGroupResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestGetMember(response, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="condition"></param>
        public void GetMemberByParam(String securityKey, String enterpriseId, String condition, int pageSize)
        {
            log.Info("---GetMemberByParam--- ");
            // The free-text condition is handed to the URL builder together with pageSize.
            Uri uri = mUris.getMemberByParamUrl(securityKey, enterpriseId, condition, pageSize);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetMemberByParamResponse);

        }
        private void handleGetMemberByParamResponse(HttpResponse httpResponse)
        {


            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetMemberByParamResponse : " + restAPIResults);
            // Tagged ITEM_TYPE.Device. As with the other member queries, the wrapper is non-null
            // even when the request fails.
            GetMemberResponse response = new GetMemberResponse(ITEM_TYPE.Device);
            if (restAPIResults == RestAPIResults.NoError)
            {


                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---GetMemberByParam--- response:" + data);
                    response.resp = (DevicesResponse)JsonUtil.toObject(data, typeof(DevicesResponse));

                }
                catch (Exception e)
                {
                    log.Info("handleGetMemberByParamResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestGetMember(response, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="userId"></param>
        public void GetPairedMemberByUserId(String securityKey, String enterpriseId, String userId)
        {
            log.Info("---GetPairedMemberByUserId--- ");
            // Enterprise and user ids go to the URL builder for this GET.
            Uri uri = mUris.getPairedMemberByUserIdUrl(securityKey, enterpriseId, userId);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetPairedMemberByUserIdResponse);
        }
        /// <summary>
        /// Success needs both a NoError status and a body errorCode of 200.
        /// </summary>
        private void handleGetPairedMemberByUserIdResponse(HttpResponse httpResponse)
        {


            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetPairedMemberByUserIdResponse : " + restAPIResults);
            PairedMemberResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {


                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---GetPairedMemberByUserId--- response:" + data);
                    response = (PairedMemberResponse)JsonUtil.toObject(data, typeof(PairedMemberResponse));
                    // Any errorCode other than 200 reports ServerError while still passing the
                    // parsed response to the callback, so a receiver can inspect it. If conversion
                    // yields null, reading errorCode throws and the catch below also reports
                    // ServerError.
                    if(200!= response.errorCode) restAPIResults = RestAPIResults.ServerError;
                }
                catch (Exception e)
                {
                    log.Info("handleGetMemberByParamResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestGetPairedMemberByUserIdResult(response, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="data"></param>
        public void AddPairedMember(String securityKey, String enterpriseId, AddPairedMemberData data)
        {
            log.Info("---AddPairedMember---");
            // The enterprise id goes to the URL builder. The whole AddPairedMemberData object is
            // serialised as the POST body.
            Uri uri = mUris.getAddPairedMemberUrl(securityKey, enterpriseId);
            HttpRequest request = new HttpPost(uri);
            request.setData(JsonUtil.toJson(data));
            HttpConnector.postExecute(request, handleAddPairedMemberResponse);

        }
        private void handleAddPairedMemberResponse(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            String data = httpResponse == null ? "" : Encoding.UTF8.GetString(httpResponse.Data);
            // Unlike the other handlers, this parse runs whatever the HTTP status was. The body's
            // errorCode overrides the HTTP result: no reply, a body that is empty or not JSON, or
            // an errorCode other than 200 is ServerError, and the whole body is logged as an error
            // whenever the final result is not NoError.
            EduResponse response = null;
            try
            {
                response = (EduResponse)JsonUtil.toObject(data, typeof(EduResponse));
            }
            catch (Exception e)
            {
                log.Info("handleAddPairedMemberResponse, JsonUtil.toObject exception:" + e.StackTrace);
            }
            if (200 != response?.errorCode) restAPIResults = RestAPIResults.ServerError;
            log.Info("handleAddPairedMemberResponse : " + restAPIResults);
            if(restAPIResults != RestAPIResults.NoError) log.Error(data);
            // The parsed EduResponse is used only for its errorCode; the callback always receives
            // a null response and the final result.
            mCallbacks.onRestAddPairedMemberResult(null, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="data"></param>
        public void DeletePairedMember(String securityKey, List<String> data)
        {
            log.Info("---DeletePairedMember---");
            // Only securityKey goes to the URL builder. The list of ids is serialised as a JSON
            // body on the DELETE.
            Uri uri = mUris.getDeletePairedMemberUrl(securityKey);
            HttpRequest request = new HttpDelete(uri);
            request.setData(JsonUtil.toJson(data));
            HttpConnector.postExecute(request, handleDeletePairedMemberResponse);

        }
        /// <summary>
        /// Reports the status only, with a null response. The body is not read.
        /// </summary>
        private void handleDeletePairedMemberResponse(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleDeletePairedMemberResponse : " + restAPIResults);
            mCallbacks.onRestDeletePairedMemberResult(null, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="userId"></param>
        public void QuickClasses(String securityKey, String enterpriseId, String userId)
        {
            log.Info("---QuickClasses--- ");
            // Enterprise and user ids go to the URL builder for this GET.
            Uri uri = mUris.getQuickClassesUrl(securityKey, enterpriseId, userId);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleQuickClassesResponse);

        }
        /// <summary>
        /// On NoError the body is converted to QuickClassesResponse. A conversion exception reports
        /// ServerError with a null response.
        /// </summary>
        private void handleQuickClassesResponse(HttpResponse httpResponse)
        {


            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleQuickClassesResponse : " + restAPIResults);
            QuickClassesResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {


                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---GetPairedMemberByUserId--- response:" + data);
                    response = (QuickClassesResponse)JsonUtil.toObject(data, typeof(QuickClassesResponse));

                }
                catch (Exception e)
                {
                    log.Info("handleGetMemberByParamResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestQuikClassesResult(response, restAPIResults);
        }


        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="inviteData"></param>
        public void Invite2Class(InviteData inviteData)
        {
            log.Info("---Invite2Class--- ");
            // Only conferenceNumber from inviteData picks the URL, and the whole object,
            // conferenceNumber included, is also sent as the JSON body.
            Uri uri = mUris.getInvite2ClassUrl(inviteData.conferenceNumber);
            HttpRequest request = new HttpPost(uri);
            request.setData(JsonUtil.toJson(inviteData));
            HttpConnector.postExecute(request, handleInvite2ClassResponse);

        }
        /// <summary>
        /// Uses the same rules as handleAddPairedMemberResponse. The body is parsed whatever the
        /// status. A null reply, a body that cannot be converted, or an errorCode other than 200
        /// gives ServerError, and the callback always receives a null response.
        /// </summary>
        private void handleInvite2ClassResponse(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            String data = httpResponse == null ? "" : Encoding.UTF8.GetString(httpResponse.Data);
            EduResponse response = null;
            try
            {
                response = (EduResponse)JsonUtil.toObject(data, typeof(EduResponse));
            }
            catch (Exception e)
            {
                log.Info("handleInvite2ClassResponse, JsonUtil.toObject exception:" + e.StackTrace);
            }
            if (200 != response?.errorCode) restAPIResults = RestAPIResults.ServerError;
            log.Info("handleInvite2ClassResponse : " + restAPIResults);
            if (restAPIResults != RestAPIResults.NoError) log.Error(data);
            mCallbacks.onRestInvite2ClassResult(null, restAPIResults);
        }


        /// <summary>
        /// edu-svr接口
        /// </summary>
        public void GetEduCallHistory()
        {
            // The URL builder takes no arguments here. The full URL is logged through
            // LogUtil.Base64Log before the request is sent.
            Uri uri = mUris.getCallHistoryUrl();
            log.Info(string.Format("GetEduCallHistory:{0}", LogUtil.Base64Log(uri.AbsoluteUri)));
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetEduCallHistory);
        }
        /// <summary>
        /// The reply is handed on as a raw JSON string, not converted to a type. The callback is
        /// made only when the status is NoError and hasData reports a body; any other outcome
        /// returns without calling mCallbacks, so a caller receives nothing for a failed request.
        /// </summary>
        private void handleGetEduCallHistory(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetEduCallHistory result: " + restAPIResults);
            if (restAPIResults == RestAPIResults.NoError)
            {

                if (httpResponse.hasData())
                {
                    string data = Encoding.UTF8.GetString(httpResponse.Data);
                    mCallbacks.onRestCallHistoryResult(data, restAPIResults);
                }

            }

        }

        /// <summary>
        /// based on device-config galvelio camera id;
        /// </summary>
        /// <param name="get_device_conf"></param>

        //find a specific device firmware version
        public void FindCurCmaeraVersion(String get_device_conf)
        {
            log.Info("---FindCmaeraVersion---");
            // The device-config value is handed to the URL builder, and the GET has no body.
            Uri uri = mUris.getFindCurCmaeraVersion(get_device_conf);
            HttpRequest request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleFindCurCmaeraVersion);
        }
        /// <summary>
        /// On NoError the body is logged through LogUtil.Base64Log and converted to
        /// CurCameraVersionInfo. A conversion exception reports ServerError with a null response.
        /// </summary>
        private void handleFindCurCmaeraVersion(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleFindCurCmaeraVersionResponse : " + restAPIResults);
            CurCameraVersionInfo response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {
                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("--- FindCurCmaeraVersion--- response:" + LogUtil.Base64Log(data));
                    response = (CurCameraVersionInfo)JsonUtil.toObject(data, typeof(CurCameraVersionInfo));

                }
                catch (Exception e)
                {
                    log.Info("handleFindCurCmaeraVersionResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestFindCurCmaeraVersion(response, restAPIResults);
        }

        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="post_image_file"></param>

        /**** The device upgrades or creates a new version ***/
        public void UploadCameraUpgradeFile(String post_image_file)
        {
            log.Info("---UploadCameraUpgradeFile---");
            // The file value goes only to the URL builder; no body is set on this POST.
            Uri uri = mUris.getUploadUpdateFile(post_image_file);
            HttpRequest request = new HttpPost(uri);
            HttpConnector.postExecute(request, handleUploadCameraUpgradeFile);
        }
        /// <summary>
        /// On NoError the body is converted to UploadUpgradeFile. A conversion exception reports
        /// ServerError with a null response, and any other status reports a null response with that
        /// status.
        /// </summary>
        private void handleUploadCameraUpgradeFile(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleUploadCameraUpgradeFileResponse : " + restAPIResults);
            UploadUpgradeFile response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {
                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---EduCreateLive--- response:" + LogUtil.Base64Log(data));
                    response = (UploadUpgradeFile)JsonUtil.toObject(data, typeof(UploadUpgradeFile));

                }
                catch (Exception e)
                {
                    log.Info("handleUploadCameraUpgradeFileResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestUploadCameraUpgradeFile(response, restAPIResults);
        }

        /// <summary>
        /// class-manage-svr接口
        /// </summary>
        /// <param name="platform"></param>

        /*** Get the latest camera version ***/
        public void GetLatestCameraVersion(String platform)
        {
            log.Info("---GetLatestCameraVersion---");
            // Besides the platform, the URL includes the room serial held in mGalvelioRoomSn.
            Uri uri = mUris.getCameraVersion(platform,mGalvelioRoomSn);
            HttpGet request = new HttpGet(uri);
            HttpConnector.postExecute(request, handleGetLatestCameraVersion);

        }
        /// <summary>
        /// On NoError the body is converted to CameraVersionResponse and reported through
        /// onRestUpgradeCameraVersion. A conversion exception reports ServerError with a null
        /// response.
        /// </summary>
        private void handleGetLatestCameraVersion(HttpResponse httpResponse)
        {
            RestAPIResults restAPIResults = GetRestResponseStatusCode(httpResponse);
            log.Info("handleGetLatestCameraVersionResponse : " + restAPIResults);
            CameraVersionResponse response = null;
            if (restAPIResults == RestAPIResults.NoError)
            {
                try
                {
                    String data = Encoding.UTF8.GetString(httpResponse.Data);
                    log.Info("---EduCreateLive--- response:" + LogUtil.Base64Log(data));
                    response = (CameraVersionResponse)JsonUtil.toObject(data, typeof(CameraVersionResponse));

                }
                catch (Exception e)
                {
                    log.Info("handleGetLatestCameraVersionResponse, JsonUtil.toObject exception:" + e.StackTrace);
                    restAPIResults = RestAPIResults.ServerError;

                }
            }
            mCallbacks.onRestUpgradeCameraVersion(response, restAPIResults);
        }


    }


}
