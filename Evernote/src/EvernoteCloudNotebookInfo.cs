using System;

namespace Evernote
{
    /// <summary>
    /// A notebook of the note store.
    /// </summary>
    [Serializable]
    public class EvernoteCloudNotebookInfo
    {
        public string guid { get; set; }
        public string name { get; set; }
    }
}
