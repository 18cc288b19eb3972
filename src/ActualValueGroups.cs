/*
 * Names a group of actual values by their IDs, with a sort position.
 */
namespace DiagnoseFramework
{
    public struct ActualValueGroups
    {
        public int[] AVIds;
        public string Desc;
        public int SortPost;
    }
}
