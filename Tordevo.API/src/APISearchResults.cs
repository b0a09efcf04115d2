/*
 * Plain settable container for a search outcome: two status flags and a return code.
 */
namespace Tordevo.API
{
    public class APISearchResults
    {
        public bool IsSuccessful { get; set; }
        public bool ResultsAreFound { get; set; }
        public string ReturnCode { get; set; }
        /// <summary>
        /// Sets nothing, so both flags start false and ReturnCode starts null.
        /// </summary>
        public APISearchResults()
        {
        }
    }
}
