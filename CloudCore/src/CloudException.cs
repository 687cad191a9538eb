/*
 * Defines the exception type the cloud code throws, which carries a CloudErrorCode next to the
 * usual message and inner exception. Callers read the code with GetCloudErrorCode. Two static
 * helpers wrap other exceptions: GetParseWebException maps a WebException's Status, and for
 * protocol errors its message text, onto an error code. GetParseException wraps any exception as
 * CLOUD_UNKNOW.
 */
using System;
using System.Linq;
using System.Net;

namespace CloudCore
{
    public class CloudException : Exception
    {
        /// <summary>
        /// 错误类型枚举
        /// </summary>
        public enum CloudErrorCode
        {
            /// <summary>
            /// Members are numbered from 0 in declaration order, so CLOUD_NONE is 0 and inserting a
            /// member in the middle shifts the numeric value of every member after it.
            /// </summary>
            CLOUD_NONE,
            CLOUD_USER_OR_PASS,
            CLOUD_NET,
            CLOUD_PROXY,
            CLOUD_SEND_ERROR,
            CLOUD_RECEIVE_ERROR,
            CLOUD_CONNECT_CLOSED,
            CLOUD_CACHE_ERROR,
            CLOUD_REQUEST_CANCEL,
            CLOUD_TIMEOUT,
            CLOUD_QUOTA_REACHED,
            CLOUD_ACCESS_FORBIDEN,
            CLOUD_PROTOCOL_ERROR,
            CLOUD_SECURE_ERROR,
            CLOUD_PROTOCOL_400,
            CLOUD_PROTOCOL_401,
            CLOUD_PROTOCOL_403,
            CLOUD_PROTOCOL_404,
            CLOUD_PROTOCOL_500,
            CLOUD_CLOUDFILE_ERROR,
            CLOUD_LOCALFILE_ERROR,
            CLOUD_FILETOOLONG_ERROR,
            CLOUD_JSON_CONVERT_ERROR,
            CLOUD_SERVER_ERROR,
            CLOUD_CHARACTER_ERROR,
            CLOUD_SAMEFILE_ERROR,
            CLOUD_RATE_LIMIT_REACHED,
            CLOUD_DLL_LOADERROR,
            CLOUD_DLL_FILENOTFOUND,
            CLOUD_DLL_INTERFACE_ERROR,
            CLOUD_UNKNOW,
            ConnectionInvalidRedirect,
            Update_Rename_Failed
        }

        /// <summary>
        /// Every constructor overwrites this initial value with its argument, so CLOUD_UNKNOW here
        /// only matters if another constructor is added that does not set it.
        /// </summary>
        private CloudErrorCode _cloudErrorCode=CloudErrorCode.CLOUD_UNKNOW;

        /// <summary>
        /// Whatever code is passed, the message is the fixed text "unknow error".
        /// </summary>
        public CloudException( CloudErrorCode cloudErrorCodeV)
            : base("unknow error")
        {
            _cloudErrorCode = cloudErrorCodeV;
        }

        public CloudException(CloudErrorCode cloudErrorCodeV, string errorMessageV)
            : base(errorMessageV)
        {
            _cloudErrorCode = cloudErrorCodeV;
        }

        public CloudException(CloudErrorCode cloudErrorCodeV, string errorMessageV, Exception innerExeptV)
            : base(errorMessageV, innerExeptV)
        {
            _cloudErrorCode = cloudErrorCodeV;
        }

        public  CloudErrorCode GetCloudErrorCode()
        {
            return _cloudErrorCode;
        }

        /// <summary>
        /// The original WebException is kept as the inner exception and its message is reused, so
        /// only the error code is added; statuses not listed below fall to the default branch and
        /// become CLOUD_UNKNOW.
        /// </summary>
        public static CloudException GetParseWebException(WebException exV)
        {
            CloudErrorCode cloudEn = CloudErrorCode.CLOUD_UNKNOW;
            switch (exV.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ConnectFailure:
                case WebExceptionStatus.ServerProtocolViolation:
                    cloudEn = CloudErrorCode.CLOUD_NET;
                    break;
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.KeepAliveFailure:
                    cloudEn = CloudErrorCode.CLOUD_CONNECT_CLOSED;
                    break;
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure:
                    cloudEn = CloudErrorCode.CLOUD_SECURE_ERROR;
                    break;
                case WebExceptionStatus.ProxyNameResolutionFailure:
                case WebExceptionStatus.RequestProhibitedByProxy:
                    cloudEn = CloudErrorCode.CLOUD_PROXY;
                    break;
                case WebExceptionStatus.ReceiveFailure:
                    cloudEn = CloudErrorCode.CLOUD_RECEIVE_ERROR;
                    break;
                case WebExceptionStatus.SendFailure:
                    cloudEn = CloudErrorCode.CLOUD_SEND_ERROR;
                    break;
                case WebExceptionStatus.RequestCanceled:
                    cloudEn = CloudErrorCode.CLOUD_REQUEST_CANCEL;
                    break;
                case WebExceptionStatus.Timeout:
                    cloudEn = CloudErrorCode.CLOUD_TIMEOUT;
                    break;
                case WebExceptionStatus.CacheEntryNotFound:
                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                    cloudEn = CloudErrorCode.CLOUD_CACHE_ERROR;
                    break;
                // For a protocol error the HTTP status is found by plain substring search of the
                // message, tested in the order 400, 401, 403, 404, 500. A message containing
                // "(404)" gives CLOUD_PROTOCOL_404, and a message holding none of these numbers
                // gives CLOUD_PROTOCOL_ERROR.
                case WebExceptionStatus.ProtocolError:
                    if (exV.Message.Contains("400"))
                    {
                        cloudEn = CloudErrorCode.CLOUD_PROTOCOL_400;
                    }
                    else if (exV.Message.Contains("401"))
                    {
                        cloudEn = CloudErrorCode.CLOUD_PROTOCOL_401;
                    }
                    else if (exV.Message.Contains("403"))
                    {
                        cloudEn = CloudErrorCode.CLOUD_PROTOCOL_403;
                    }
                    else if (exV.Message.Contains("404"))
                    {
                        cloudEn = CloudErrorCode.CLOUD_PROTOCOL_404;
                    }
                    else if (exV.Message.Contains("500"))
                    {
                        cloudEn = CloudErrorCode.CLOUD_PROTOCOL_500;
                    }
                    else
                    {
                        cloudEn = CloudErrorCode.CLOUD_PROTOCOL_ERROR;
                    }
                    break;
                default:
                    cloudEn = CloudErrorCode.CLOUD_UNKNOW;
                    break;
            }
            return new CloudException(cloudEn, exV.Message, exV);
        }

        /// <summary>
        /// No inspection of the exception is done: the result is always CLOUD_UNKNOW, with the
        /// original message and the original exception as inner.
        /// </summary>
        public static CloudException GetParseException(Exception exV)
        {
            CloudErrorCode cloudEn = CloudErrorCode.CLOUD_UNKNOW;

            return new CloudException(cloudEn, exV.Message,exV);
        }
    }
}
