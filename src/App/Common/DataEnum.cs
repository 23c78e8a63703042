/*
 * Enumerations for connection choice passed to data calls, grid kinds and display buttons.
 */
namespace Talraria.Common
{
    public enum ConnType
    {
        AccDatabase,
        PAccDatabase
    }

    public enum GridType
    {
        Batch,
        Project
    }
    public enum DisplayButton { Batch, Project, Save }
}
