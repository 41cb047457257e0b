/*
 * A two-value choice between saving and loading data.
 */
namespace SaveSystem
{
    public enum DataOperation
    {
        SAVE,
        LOAD
    }
}
