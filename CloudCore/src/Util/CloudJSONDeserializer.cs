/*
 * Converts JSON text to type T with JavaScriptSerializer. Null or empty text returns default(T)
 * without parsing. Any parse failure is rethrown as a CloudException with
 * CLOUD_JSON_CONVERT_ERROR, keeping the original as the inner exception.
 */
using System;
using System.Web.Script.Serialization;

namespace CloudCore.Util
{
    public class CloudJSONDeserializer
    {
        public static T GetDeserialize<T>(string jsonStrV)
        {
            T retTV = default(T);
            if (!string.IsNullOrEmpty(jsonStrV))
            {
                try
                {
                    JavaScriptSerializer aJSO = new JavaScriptSerializer();
                    retTV = aJSO.Deserialize<T>(jsonStrV);
                }
                catch (Exception e)
                {
                    throw new CloudException(CloudException.CloudErrorCode.CLOUD_JSON_CONVERT_ERROR, e.Message, e);
                }
            }
            return retTV;
        }
    }
}
