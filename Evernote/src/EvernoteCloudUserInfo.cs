using System;

namespace Evernote
{
    /// <summary>
    /// The user store's answer: the user, or an error code for a refused token.
    /// </summary>
    [Serializable]
    public class EvernoteCloudUserInfo
    {
        public string id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
    }
}
