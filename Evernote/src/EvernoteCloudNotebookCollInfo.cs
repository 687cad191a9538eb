using System;

namespace Evernote
{
    /// <summary>
    /// The note store's list of notebooks; empty for a refused token.
    /// </summary>
    [Serializable]
    public class EvernoteCloudNotebookCollInfo
    {
        public EvernoteCloudNotebookInfo[] notebooks { get; set; }
    }
}
