// Stand-in for the vendor's port-level result codes; every spelling the plug-in uses names one value.
namespace Nova.IO.Port
{
    public enum CommResults
    {
        Success = 0,
        Succeeded = 0,
        Successful = 0,
        RESULT_SUCCESS = 0,
        OK = 0,
        Failed = 1,
        Timeout = 2,
    }
}
