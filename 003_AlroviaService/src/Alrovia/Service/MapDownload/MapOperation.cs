/*
 * Gives internal codes 0 to 4 to the start, delete, stop, pause and region-list operations.
 */
namespace Alrovia.Service.MapDownload
{
    internal enum MapOperation
    {
        START_MAP_DOWNLOAD = 0,
        DELETE_MAP_DOWNLOAD = 1,
        STOP_MAP_DOWNLOAD = 2,
        PAUSE_MAP_DOWNLOAD = 3,
        GET_MAP_REGION_LIST = 4,
    }
}
