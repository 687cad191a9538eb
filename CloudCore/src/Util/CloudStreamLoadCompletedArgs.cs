/*
 * Carries a loaded stream, or an error message, back to whoever awaits the load.
 */
namespace CloudCore.Util
{
    public class CloudStreamLoadCompletedArgs
    {
        public System.IO.Stream BackStream 
        { 
            get; set; 
        }

        public string ErrorMessage
        {
            get;
            set;
        }
    }
}
